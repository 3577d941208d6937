using System.Net;
using Xunit;

public class IPAddressRangeTests
{
    [Fact]
    public void PrefixRangeHoldsItsAddressesOnly()
    {
        var range = new IPAddressRange("185.13.228.0", 22);
        Assert.True(range.IsInRange(IPAddress.Parse("185.13.228.0")));
        Assert.True(range.IsInRange(IPAddress.Parse("185.13.231.255")));
        Assert.False(range.IsInRange(IPAddress.Parse("185.13.232.0")));
        Assert.False(range.IsInRange(IPAddress.Parse("185.13.227.255")));
        // An IPv6 address is outside an IPv4 range.
        Assert.False(range.IsInRange(IPAddress.Parse("::1")));
        // A prefix of 0 keeps no bits, so any IPv4 address matches.
        Assert.True(new IPAddressRange("10.0.0.0", 0).IsInRange(IPAddress.Parse("255.1.2.3")));
    }
}
