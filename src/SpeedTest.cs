/*
 * Sends a chain of POST requests one after another and prints each request's time and a running
 * mean. Each response callback starts the next request, so only one request is in flight at a
 * time. The count parameter shadows the field and counts down to zero.
 */
using DataProvider;
using UnityEngine;
using UnityEngine.UI;

public class SpeedTest : MonoBehaviour {

    public int count = 1000;
	void Start () 
    {
        StartProcess(count, 0);
    }

    private void StartProcess(int count,long time)
    {

        if (count > 0)
        {
            count--;
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/version"," ",
                data =>
                {
                    watch.Stop();
                    if ((int) data.StatusCode == 200)
                    {
                        print("Request " + (count+1) + "  Took: " + watch.ElapsedMilliseconds);
                        // Each step halves the weight of older times, and the first value starts
                        // from 0. For example, times of 80 then 100 give 40, then 70.
                        StartProcess(count, (time + watch.ElapsedMilliseconds) / 2);
                    }
                    else
                    {
                        print("BadRequest " + (count + 1) + "  Took: " + watch.ElapsedMilliseconds);
                        StartProcess(count, (time + watch.ElapsedMilliseconds) / 2);
                    }
                });
        }
        else
        {
            print("Average Time: " + time);
        }
    }

}
