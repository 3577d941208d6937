public static class LoginManager
{
    /// <summary>
    /// True when the profile is bound to a cloud (game service) account.
    /// </summary>
    public static bool HasCloudAccount()
    {
        return !string.IsNullOrEmpty(UserManager.Instance.userProfile.cloudId);
    }
}
