// Stand-in for the NativeShare plugin: opens no share sheet; Share() keeps what was shared in
// NativeShare.last and logs it.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
	/// <summary>The last thing shared, null before any.</summary>
	public static NativeShare last;

	public string subject;
	public string text;
	public string title;
	public readonly List<string> files = new List<string>();

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text;
		return this;
	}

	public NativeShare SetTitle(string title)
	{
		this.title = title;
		return this;
	}

	public NativeShare AddFile(string filePath, string mime)
	{
		files.Add(filePath);
		return this;
	}

	public void Share()
	{
		last = this;
		Debug.Log("NativeShare: \"" + subject + "\" / \"" + title + "\": " + text + (files.Count > 0 ? " files: " + string.Join(";", files) : string.Empty));
	}
}
