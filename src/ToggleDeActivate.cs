/*
 * Keeps one instance that manages the UIToggle children found in Start, setting every toggle to
 * true except a named one. Instance creates a bare GameObject when none exists, and Awake destroys
 * any later duplicate.
 */
using UnityEngine;

public class ToggleDeActivate : MonoBehaviour
{
    UIToggle[] toggleMas;
    private static ToggleDeActivate instance = null;
	
	public static ToggleDeActivate Instance {
		get {
            if (instance == null)
			{
	            instance = new GameObject("ToggleDeActivate").AddComponent <ToggleDeActivate>();
			}
			return instance;
		}
	}
	
	void Awake()
	{ 		
        if (instance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			instance = this;
		}	
    }

	public void ActivateToggle(string buttonName)
	{
        ActivateToggle(buttonName, false);
	}

    public void ActivateToggle(string buttonName, bool isActive)
    {
        // Before Start fills toggleMas, the call does nothing.
        if (toggleMas != null)
        {
            for (int i = 0; i < toggleMas.Length; i++)
            {
                // The matching toggle keeps its value when isActive is false and is set to false
                // when isActive is true; every other toggle becomes true.
                if (buttonName == toggleMas[i].gameObject.name)
                {
                    if (!isActive)
                    {
						toggleMas[i].value = toggleMas[i].value;
                    }
                    else
                    {
                        toggleMas[i].value = !isActive;
                    }
                }
                else
                {
                    toggleMas[i].value = true;
                }                
            }
        }
    }

    void Start()
    {
        toggleMas = transform.GetComponentsInChildren<UIToggle>();
    }

    public void OnDeActivateAllToggle()
    {        
        for (int i = 0; i < toggleMas.Length; i++)
            toggleMas[i].value = true;
        
	}

      
}
