using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    /// <summary>
    /// The placeholder dropdown reports -1 while nothing is picked, and that shows the error
    /// instead of the values.
    /// </summary>
    public void OnButtonClick()
    {
        // The selected value of the dropdown controls with placeholders will be one less
        // than the dropdowns without placeholders since they don't have a placeholder. 
        text.text = (dropdownWithPlaceholder.value > -1)
            ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value
            : "Error: Please make a selection";
    }
}
