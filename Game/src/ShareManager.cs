/*
 * Exposes the most recently awakened instance as a static singleton. The login and share methods
 * have empty bodies, so calling them does nothing.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour
{
	private static ShareManager m_instance;

	public static ShareManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void Start()
	{
	}

	public void WxLogin()
	{
	}

	public void WxShare(string title, string text, string iamgeUrl, string downUrl)
	{
	}
}
