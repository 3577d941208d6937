/*
 * Keeps the device's public IP address and answers whether it lies in the fixed parsOnlineRanges
 * table or in the iranRanges list parsed from a text asset. Awake hands the asset's text to a
 * background thread that turns "start-end" lines into ranges. Start runs a coroutine that fetches
 * the address over HTTP. Both properties read these static results: IsParsOnline returns false
 * until currentIP is set, and IsFromIran returns false until iranRanges is set. lock_obj guards
 * the handoff of iranRanges from the parsing thread to readers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

public class MyIP : MonoBehaviour
{
	static private IPAddressRange[] parsOnlineRanges = new IPAddressRange[]{
	new IPAddressRange("82.99.192.0",18), 
	new IPAddressRange("91.98.0.0",15),
	new IPAddressRange("188.245.0.0",16),
	new IPAddressRange("185.13.228.0",22),
	new IPAddressRange("46.41.192.0",18),
	new IPAddressRange("46.62.128.0",17),
	new IPAddressRange("213.217.32.0",19),
	new IPAddressRange("37.27.0.0",16),
	new IPAddressRange("5.78.0.0",16),
	new IPAddressRange("86.57.0.0",17),
	new IPAddressRange("91.99.0.0",16),
	new IPAddressRange("185.13.225.0",22),
	new IPAddressRange("37.10.64.0",22),
	new IPAddressRange("134.255.196.0",23),
	new IPAddressRange("134.255.200.0",21),
	new IPAddressRange("134.255.245.0",23),
	new IPAddressRange("134.255.248.0",23),
	new IPAddressRange("31.214.132.0",23),
	new IPAddressRange("31.214.146.0",23),
	new IPAddressRange("31.214.154.0",24),
	new IPAddressRange("31.214.168.0",23),
	new IPAddressRange("31.214.170.0",23),
	new IPAddressRange("31.214.200.0",23),
	new IPAddressRange("31.214.228.0",22),
	new IPAddressRange("31.214.248.0",21),
	new IPAddressRange("95.156.216.0",22),
	new IPAddressRange("95.156.222.0",23),
	new IPAddressRange("95.156.233.0",24),
	new IPAddressRange("95.156.234.0",23),
	new IPAddressRange("95.156.236.0",23),
	new IPAddressRange("95.156.248.0",23),
	new IPAddressRange("95.156.252.0",22),
	new IPAddressRange("109.230.221.0",24),
	new IPAddressRange("109.230.223.0",24),
	new IPAddressRange("109.230.247.0",24),
	new IPAddressRange("109.230.192.0",23),
	new IPAddressRange("109.230.242.0",24),};
	/// <summary>
	/// Static, so every instance shares one parsed list; null means parsing has not finished or
	/// never started.
	/// </summary>
	static private IPAddressRange[]  iranRanges = null;
	public TextAsset IranRangeTextFile;
	public static IPAddress currentIP{get;private set;}
	static object lock_obj = new object();

	public static bool IsParsOnline
	{
		get
		{
			if (currentIP == null) 
			{
				return false;
			}

			for(int i=0; i < parsOnlineRanges.Length; i++)
			{
				if(parsOnlineRanges[i].IsInRange(currentIP))
				{
					return true;
				}
			}

			return false;
		}
	}

	public static bool IsFromIran
	{
		get
		{
			// Pairs with the locked assignment in PopulateIranRanges, so a reader sees either null
			// or the complete array.
			lock(lock_obj)
			{
				if(iranRanges == null)
				{
					return false;
				}

				for(int i = 0; i < iranRanges.Length; i++)
				{ 
					if (iranRanges[i].IsInRange(currentIP))
					{
						return true;
					}
				}

				return false;
			}
		}
	}

	void Awake()
	{
		// Parsing starts only while no list exists yet and an asset is assigned in the inspector.
		if (iranRanges == null && IranRangeTextFile != null) 
		{
			// The text is read here on the main thread, and only the plain string is passed to the
			// worker thread, since Unity objects are meant to be used from the main thread.
			string rawText = IranRangeTextFile.text;

			var thread = new Thread(()=>{
				                PopulateIranRanges(rawText);
			                }
			);

			thread.Start();
		} 
	}


	void Start()
	{
		StartCoroutine(GettingIP());
	}

	System.Collections.IEnumerator GettingIP()
	{
		WWW get = new WWW("http://api.ipify.org");
		
		yield return get;

		if (string.IsNullOrEmpty(get.error)) 
		{
			try
			{
				// IPAddress.Parse throws on response text that isn't an address; the catch logs it
				// and leaves currentIP as it was.
				currentIP = IPAddress.Parse(get.text);

				Debug.Log(get.text);
			}
			catch(Exception e)
			{
				Debug.LogError(e.Message);
			}
		}
	}


	static void PopulateIranRanges(string rawText)
	{

		try{
			using(StringReader r = new StringReader(rawText))
			{
				
				List<IPAddressRange> IRs = new List<IPAddressRange>();

				string line = null;

				while((line = r.ReadLine()) != null)
				{
					string[] Ranges = line.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
					
					// A line with fewer than two parts throws IndexOutOfRangeException and an
					// unparsable address throws FormatException; both are swallowed, so that line
					// is skipped and parsing continues.
					try
					{
						IRs.Add(new IPAddressRange(IPAddress.Parse(Ranges[0]), IPAddress.Parse(Ranges[1])));
					}
					catch(IndexOutOfRangeException)
					{

					}
					catch(System.FormatException)
					{

					}

				}

				// The array is published in one locked assignment after the whole text is parsed,
				// so readers never see a partial list.
				lock(lock_obj)
					iranRanges = IRs.ToArray();
			}
		}
		catch(System.OutOfMemoryException)
		{
			Debug.LogError("Not enough memory to parse iran ip ranges");
		}
	}
}
