/// <summary>
/// Handler of a message box button; receives the user data given with the message.
/// </summary>
public delegate void ButtnEventDelegate(string userData);
