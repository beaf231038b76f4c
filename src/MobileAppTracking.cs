/*
 * At start, initializes the MAT tracking binding with the advertiser ID and conversion key, then
 * records a session.
 */
using UnityEngine;
using MATSDK;

public class MobileAppTracking : MonoBehaviour {

	private const string MAT_ADVERTISER_ID = "YOUR_ADVERTISER_ID";
	private const string MAT_CONVERSION_KEY = "YOUR_CONVERSION_KEY";


	// Use this for initialization
	void Start () {
		MATBinding.Init (MAT_ADVERTISER_ID, MAT_CONVERSION_KEY);
		MATBinding.MeasureSession();
	}
	
}
