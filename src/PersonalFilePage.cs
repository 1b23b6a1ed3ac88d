using System;
using UnityEngine;

/// <summary>
/// One page of the personal files in DocumentsPanel; a page without a photo hides the image.
/// </summary>
[Serializable]
public class PersonalFilePage
{
    public string title;
    public string shortInfo;

    [TextArea]
    public string bodyText;

    public Sprite photo;
}
