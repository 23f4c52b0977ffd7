/*
 * A UI Toolkit button whose label comes from the localization string database, looked up by its
 * key attribute. The lookup is scheduled instead of run in the constructor, because UXML attribute
 * values such as key are assigned after construction.
 */
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine;
using UnityEngine.UIElements;//from Button but with trasletable text

[UxmlElement]
public partial class CustomButton : Button
{
    [UxmlAttribute]
    public string key;
    public static BindingId keyProperty = nameof(key);

    public CustomButton()
    {
        schedule.Execute(() =>
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            string localizedText = LocalizationSettings.StringDatabase.GetLocalizedString(key);

            if (!string.IsNullOrEmpty(localizedText))
            {
                text = localizedText;
            }
            else
            {
                // An empty lookup result falls back to the raw key, so a missing table entry shows
                // the key on screen.
                text = key;
            }
        });
    }
}
