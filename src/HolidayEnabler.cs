/*
 * Keeps TargetObject hidden at start and shows it only if an IsHolidayRequest for the market name
 * returns HTTP 200 with enable set.
 */
using System.Net;
using UnityEngine;

public class HolidayEnabler : MonoBehaviour
{
    public GameObject TargetObject;

    private void Start()
    {
        TargetObject.SetActive(false);
        new IsHolidayRequest(delegate (HttpStatusCode code, IsHolidayRequest.Data data)
        {
            if (code == HttpStatusCode.OK && data.enable)
            {
                TargetObject.SetActive(true);
            }
        }).SetData(VersionCheck.marketName).Fire(false, true, HttpWebRequestSender.DefaultTimeOut);
    }
}
