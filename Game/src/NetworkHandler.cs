/*
 * Sends HTTP POST requests through Unity's WWW in coroutines and passes the response text to
 * whichever result or error delegate is set when each request finishes. Awake publishes the
 * instance in the static field, and Start keeps its object alive across scene loads. The delegates
 * are shared, so every concurrent request reports to the same handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkHandler : MonoBehaviour 
{
	public delegate void CallbackDelegateHandler(string result);
	public CallbackDelegateHandler ResultDelegate;

	public delegate void ErrorDelegateHandler(string result);
	public ErrorDelegateHandler ErrorDelegate;

	public static NetworkHandler self;

	void Awake()
	{
		self = this;
	}
	
	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void ServerRequest(string url, byte[] post)
	{
		StartCoroutine(DoCall(url, post));
	}
	
	IEnumerator DoCall(string url, byte[] post)
	{
		WWW w = new WWW(url, post);
		
		yield return w;
		
		if(w.error != null)
		{
			
			print("Error: " + w.error);
			if(ErrorDelegate != null)
			{
				ErrorDelegate(w.text);
			}
		}
		else
		{
			// Only responses under 10000 characters are logged, but the full text still goes to
			// ResultDelegate.
			if(w.text.Length < 10000)
				print("Result: " + w.text);
			if(ResultDelegate != null)
			{
				ResultDelegate(w.text);
			}
			
			w.Dispose();
		}
	}
	public void ServerRequestDic(string url, Dictionary<string, string> postDic)
	{
		StartCoroutine(DoCallDic(url, postDic));
	}
	
	IEnumerator DoCallDic(string url, Dictionary<string, string> postDic)
	{
		WWWForm wForm = new WWWForm();
		// Each dictionary entry becomes one form field, so this request posts a form body instead
		// of the raw bytes that DoCall sends.
		foreach(var postContent in postDic)
		{
			wForm.AddField(postContent.Key, postContent.Value);
		}
		WWW w = new WWW(url, wForm);

		
		yield return w;
		
		if(w.error != null)
		{
			
			print("Error: " + w.error);
			if(ErrorDelegate != null)
			{
				ErrorDelegate(w.text);
			}
		}
		else
		{
			if(w.text.Length < 10000)
				print("Result: " + w.text);
			if(ResultDelegate != null)
			{
				ResultDelegate(w.text);
			}
			
			w.Dispose();
		}
	}
}
