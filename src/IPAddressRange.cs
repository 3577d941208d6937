/*
 * Holds an inclusive range of IP addresses as two byte arrays in network order and tests addresses
 * against it. A range comes from explicit bounds, given as objects or as strings to parse, or from
 * an address with a prefix length, which is widened to the whole block it belongs to. IsInRange
 * compares the tested address byte by byte against both bounds, so all three must have the same
 * byte length.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;

public class IPAddressRange
{
    /// <summary>
    /// Taken from the lower bound only; IsInRange rejects addresses of any other family.
    /// </summary>
    readonly AddressFamily addressFamily;
    readonly byte[] lowerBytes;
    readonly byte[] upperBytes;

    public IPAddressRange(IPAddress lower, IPAddress upper)
    {
        this.addressFamily = lower.AddressFamily;
        this.lowerBytes = lower.GetAddressBytes();
        this.upperBytes = upper.GetAddressBytes();
    }

    public IPAddressRange(string lowerIP, string upperIP) : this(IPAddress.Parse(lowerIP), IPAddress.Parse(upperIP)) {}

    public IPAddressRange(string IpAddress, int bitmask)
    {
        var ip = IPAddress.Parse(IpAddress);

        var bits = bitmask;
        // Shift counts on a uint use only their low five bits, so 32 and above are handled
        // separately. For 24 the mask is 0xFFFFFF00; for 0 it is 0, which covers every address.
        var mask = bits >= 32 ? uint.MaxValue : ~(uint.MaxValue >> bits);

        // Reversed on little-endian hosts so each mask byte lines up with the big-endian address
        // byte at the same index.
        var maskBytes = BitConverter.IsLittleEndian
            ? BitConverter.GetBytes(mask).Reverse().ToArray()
            : BitConverter.GetBytes(mask).ToArray();

        var lowerBytes = new byte[ip.GetAddressBytes().Length];
        var upperBytes = new byte[ip.GetAddressBytes().Length];
         for(var i = 0; i < ip.GetAddressBytes().Length; i++)
         {
             lowerBytes[i] = (byte)(ip.GetAddressBytes()[i] & maskBytes[i]);
             upperBytes[i] = (byte)(ip.GetAddressBytes()[i] | ~maskBytes[i]);
         }
        var lowerIP = new IPAddress(lowerBytes);
        var upperIP = new IPAddress(upperBytes);

        this.addressFamily = lowerIP.AddressFamily;
        this.lowerBytes = lowerIP.GetAddressBytes();
        this.upperBytes = upperIP.GetAddressBytes();
    }

    public bool IsInRange(IPAddress address)
    {
        if ((null == address) || (address.AddressFamily != addressFamily))
        {
            return false;
        }

        byte[] addressBytes = address.GetAddressBytes();

        // Each flag stays true while the bytes seen so far equal that bound; once a byte lies
        // strictly inside, later bytes cannot cross that bound and its check stops.
        bool lowerBoundary = true, upperBoundary = true;

        for (int i = 0;
            i < this.lowerBytes.Length &&
            (lowerBoundary || upperBoundary);
            i++)
        {
            if ((lowerBoundary && addressBytes[i] < lowerBytes[i]) ||
                (upperBoundary && addressBytes[i] > upperBytes[i]))
            {
                return false;
            }

            lowerBoundary &= (addressBytes[i] == lowerBytes[i]);
            upperBoundary &= (addressBytes[i] == upperBytes[i]);
        }

        return true;
    }
}
