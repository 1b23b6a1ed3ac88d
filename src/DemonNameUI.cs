using TMPro;
using UnityEngine;

/// <summary>
/// Shows the demon's name as far as the fragments gathered so far spell it.
/// </summary>
public class DemonNameUI : MonoBehaviour
{
    public TextMeshProUGUI demonNameText;

    private string collectedName = "";

    public void AddFragment(string fragment)
    {
        collectedName += fragment;

        if (demonNameText != null)
        {
            demonNameText.text = collectedName;
        }
    }
}
