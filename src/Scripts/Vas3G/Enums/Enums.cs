// NewSettingMenu imports these namespaces and uses no name from them.
namespace Scripts.Vas3G.Enums
{
}

namespace Scripts.Vas3G.Entity.Enums.vas3gServicesEnum
{
}
