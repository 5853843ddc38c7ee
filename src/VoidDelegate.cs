/// <summary>
/// Parameterless callback for dialogs, purchases and shop items.
/// </summary>
public delegate void VoidDelegate();
