/*
 * Pages through imageCount help images numbered 1 to imageCount. Each sprite is loaded from
 * Resources "Image Help/<n>" the first time it is shown and then cached in helpImages.
 * HelpNextPrev changes now and then calls SetImageNow.
 */
using UnityEngine;
using System.Collections.Generic; 

public class HelpConstants : MonoBehaviour 
{
	public int imageCount;
	public List<Sprite> helpImages =  new List<Sprite>();
	public int now = 1;

	// Use this for initialization
	void Start () 
	{
		// Adds one null slot per image so that now-1 can index the list; a null slot means that
		// image is not loaded yet.
		for( int i=0 ; i<imageCount ; i++ )
		{
			helpImages.Add(null);
		}

		SetImageNow();

		TrackMgr.Track("Page", "Help", "View", 1);
	}

	void Update()
	{
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			GameObject.Find("Loading").GetComponent<LoadingAtlas>().StartClose("MapPlay");
		}
	}

	public void SetImageNow()
	{
		if( helpImages[now-1] == null )
		{
			Sprite sprite = Resources.Load<Sprite>("Image Help/"+(now)); 			
			helpImages[now-1] = sprite;
		}

		GameObject.Find("HelpImage").GetComponent<SpriteRenderer>().sprite = helpImages[now-1];

		// With 7 images on page 3, the counter reads "3/7".
		GameObject.Find("TextCount").GetComponent<TextMesh>().text = now + "/" + imageCount;
	}
}
