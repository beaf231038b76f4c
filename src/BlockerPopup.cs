/*
 * Popup subclass with no members of its own.
 */
using UnityEngine;

public class BlockerPopup : Popup {

}
