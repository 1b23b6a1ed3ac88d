/*
 * Drives a documents panel with four tabs, only one shown at a time. Only the files tab has
 * content logic: it pages through an inspector-assigned array of PersonalFilePage entries and
 * copies the current entry's title, short info, body and photo into shared UI fields. Open shows
 * the root and lands on the files tab at the first entry. Next and Previous move a wrapping index
 * that RefreshPersonalFile then reads. Unassigned UI references are skipped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocumentsPanel : MonoBehaviour
{
    public GameObject panelRoot;

    public GameObject filesTab;
    public GameObject channelsTab;
    public GameObject newspaperTab;
    public GameObject ritualRulesTab;

    public TextMeshProUGUI titleText;
    public Image photoImage;
    public TextMeshProUGUI shortInfoText;
    public TextMeshProUGUI bodyText;

    public PersonalFilePage[] personalFiles;
    /// <summary>
    /// Index into personalFiles. OpenFilesTab resets it to 0, and Next and Previous wrap it at
    /// either end.
    /// </summary>
    public int currentPersonalFileIndex = 0;

    /// <summary>
    /// Hides the panel at scene start, so it appears only after Open is called.
    /// </summary>
    void Start()
    {
        Close();
    }

    public void Open()
    {
        if (panelRoot != null)
        {
            panelRoot.SetActive(true);
        }

        OpenFilesTab();
    }

    public void Close()
    {
        if (panelRoot != null)
        {
            panelRoot.SetActive(false);
        }
    }

    public void OpenFilesTab()
    {
        ShowOnlyTab(filesTab);
        currentPersonalFileIndex = 0;
        RefreshPersonalFile();
    }

    public void OpenChannelsTab()
    {
        ShowOnlyTab(channelsTab);
    }

    public void OpenNewspaperTab()
    {
        ShowOnlyTab(newspaperTab);
    }

    public void OpenRitualRulesTab()
    {
        ShowOnlyTab(ritualRulesTab);
    }

    public void NextPersonalFile()
    {
        if (personalFiles == null || personalFiles.Length == 0)
        {
            return;
        }

        // Wraps forward: with 3 files, index 2 becomes 3, which resets to 0.
        currentPersonalFileIndex++;

        if (currentPersonalFileIndex >= personalFiles.Length)
        {
            currentPersonalFileIndex = 0;
        }

        RefreshPersonalFile();
    }

    public void PreviousPersonalFile()
    {
        if (personalFiles == null || personalFiles.Length == 0)
        {
            return;
        }

        // Wraps backward: with 3 files, index 0 becomes -1, which resets to 2.
        currentPersonalFileIndex--;

        if (currentPersonalFileIndex < 0)
        {
            currentPersonalFileIndex = personalFiles.Length - 1;
        }

        RefreshPersonalFile();
    }

    /// <summary>
    /// Tabs are compared by reference, so the matching tab is activated and the others are
    /// deactivated. Passing an object that is none of the four hides them all.
    /// </summary>
    void ShowOnlyTab(GameObject tabToShow)
    {
        SetTabActive(filesTab, tabToShow == filesTab);
        SetTabActive(channelsTab, tabToShow == channelsTab);
        SetTabActive(newspaperTab, tabToShow == newspaperTab);
        SetTabActive(ritualRulesTab, tabToShow == ritualRulesTab);
    }

    void SetTabActive(GameObject tab, bool isActive)
    {
        if (tab != null)
        {
            tab.SetActive(isActive);
        }
    }

    void RefreshPersonalFile()
    {
        // With no files, the fields are blanked rather than left showing the previous entry's
        // text.
        if (personalFiles == null || personalFiles.Length == 0)
        {
            ClearPersonalFile();
            return;
        }

        PersonalFilePage currentFile = personalFiles[currentPersonalFileIndex];

        if (titleText != null)
        {
            titleText.text = currentFile.title;
        }

        if (shortInfoText != null)
        {
            shortInfoText.text = currentFile.shortInfo;
        }

        if (bodyText != null)
        {
            bodyText.text = currentFile.bodyText;
        }

        if (photoImage != null)
        {
            photoImage.sprite = currentFile.photo;
            // The Image is hidden when the entry has no sprite, since an Image without one draws a
            // plain rectangle.
            photoImage.enabled = currentFile.photo != null;
        }
    }

    void ClearPersonalFile()
    {
        if (titleText != null)
        {
            titleText.text = "";
        }

        if (shortInfoText != null)
        {
            shortInfoText.text = "";
        }

        if (bodyText != null)
        {
            bodyText.text = "";
        }

        if (photoImage != null)
        {
            photoImage.sprite = null;
            photoImage.enabled = false;
        }
    }
}
