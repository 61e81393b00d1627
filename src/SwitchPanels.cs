using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Toggle on this object shows Menu and hides Panel when it is on, and does the reverse when it
/// is off.
/// </summary>
public class SwitchPanels : MonoBehaviour
{
    public GameObject Menu;

    public GameObject Panel;

    void Awake()
    {
        // A Toggle must be on this object when Awake runs.
        Toggle toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnToggleClick);
    }

    public void OnToggleClick(bool isActive)
    {
        Menu.SetActive(isActive);
        Panel.SetActive(!isActive);
    }
}
