/*
 * Two regions: Iran at 0 and International at 1.
 */
namespace ZenvoTor {
    public enum Region {
        Iran, International
    }
}
