/// <summary>
/// Declares two parameterless void callbacks, one for level changing and one for quality settings
/// changes.
/// </summary>
public delegate void OnLevelChangingDelegate();
public delegate void OnQualitySettingsChangedDelegate();
