using UnityEngine;

/// <summary>
/// Handles the email sent UI.
/// </summary>
public class EmailSentMenu : Menu
{
    /// <summary>
    /// The message.
    /// </summary>
    public TextMesh message;

    /// <summary>
    /// The ok Button.
    /// </summary>
    public Button okButton;


    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void init()
    {
        // The OK button returns to the previous menu with no fade.
        message.text = StringsStore.retrieve("stickReset2");
        okButton.setText(StringsStore.retrieve("ok"));
        okButton.click += okButtonClicked;
    }

    /// <summary>
    /// Handles the ok button clicked.
    /// </summary>
    private void okButtonClicked()
    {
        App.instance.backWithoutFade();
    }
}
