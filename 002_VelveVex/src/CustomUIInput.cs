using UnityEngine;

/// <summary>
/// The game's text input on NGUI's UIInput (return key behaviour, value, label and submit events
/// come from UIInput).
/// </summary>
public class CustomUIInput : UIInput
{
}
