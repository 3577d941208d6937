/*
 * Wraps a status number. It converts implicitly to and from HttpStatusCode and explicitly to int,
 * and it compares by that number against another status, an HttpStatusCode or a plain int. Equals
 * and GetHashCode also use the number alone.
 */
using System.Net;

/// <summary>
/// The HTTP status a reply came with, as HttpPostResponseData.StatusCode holds it: callers compare
/// it with HttpStatusCode values, with plain numbers (== 200) and with Success.
/// </summary>
public struct ResponseStatusCode
{
    /// <summary>
    /// Success holds 200 (OK), so status == Success, status == HttpStatusCode.OK and status == 200
    /// all agree.
    /// </summary>
    public static readonly ResponseStatusCode Success = HttpStatusCode.OK;

    private readonly int code;

    private ResponseStatusCode(int code)
    {
        this.code = code;
    }

    public static implicit operator ResponseStatusCode(HttpStatusCode code) { return new ResponseStatusCode((int)code); }
    public static implicit operator HttpStatusCode(ResponseStatusCode status) { return (HttpStatusCode)status.code; }
    public static explicit operator int(ResponseStatusCode status) { return status.code; }

    public static bool operator ==(ResponseStatusCode a, ResponseStatusCode b) { return a.code == b.code; }
    public static bool operator !=(ResponseStatusCode a, ResponseStatusCode b) { return a.code != b.code; }
    public static bool operator ==(ResponseStatusCode a, HttpStatusCode b) { return a.code == (int)b; }
    public static bool operator !=(ResponseStatusCode a, HttpStatusCode b) { return a.code != (int)b; }
    public static bool operator ==(ResponseStatusCode a, int b) { return a.code == b; }
    public static bool operator !=(ResponseStatusCode a, int b) { return a.code != b; }

    /// <summary>
    /// A boxed HttpStatusCode or int never equals a status here, unlike with the == operators.
    /// </summary>
    public override bool Equals(object obj) { return obj is ResponseStatusCode && ((ResponseStatusCode)obj).code == code; }
    public override int GetHashCode() { return code; }
    /// <summary>
    /// A code with no named HttpStatusCode member prints as its number, e.g. 599 gives "599".
    /// </summary>
    public override string ToString() { return ((HttpStatusCode)code).ToString(); }
}
