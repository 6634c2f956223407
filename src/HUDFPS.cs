using UnityEngine;

/// <summary>
/// Shows the average frame rate over each updateInterval in the attached GUIText, coloured red
/// below 10, yellow below 30, green otherwise.
/// </summary>
public class HUDFPS : MonoBehaviour 
{
	private float accum   = 0; // FPS accumulated over the interval
	private int frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	public float updateInterval = 0.5F;

	void  Start()
	{
		// Without a GUIText there is nowhere to draw, so the component switches itself off.
		if( !guiText )
		{
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;  
	}
	
	void  Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates, so accum/frames is a mean of instantaneous FPS; e.g. frames of
		// 0.02s and 0.04s give (50+25)/2 = 37.5.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0f )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			guiText.text = format;
			
			if (fps < 10)
				guiText.material.color = Color.red;
			else 
				if (fps < 30)
					guiText.material.color = Color.yellow;
				else
					guiText.material.color = Color.green;
				
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
