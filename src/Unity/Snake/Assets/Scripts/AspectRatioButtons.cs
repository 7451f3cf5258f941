/*
 * Sorts the display's supported resolutions into four aspect-ratio lists on Awake and prints each
 * list to the console. A UI button handler then switches the screen resolution while keeping the
 * current fullscreen setting.
 */
using UnityEngine;
using System.Collections.Generic;

public class AspectRatioButtons : MonoBehaviour {

	private List<Resolution> sixteenByNine = new List<Resolution>();
	private List<Resolution> sixteenByTen = new List<Resolution> ();
	private List<Resolution> threeByTwo = new List<Resolution> ();
	private List<Resolution> fourByThree = new List<Resolution> ();

	void Awake(){
		foreach(Resolution r in Screen.resolutions){
			float aspectRatio = (float)r.width/r.height;

			// Thresholds are checked from widest down, so each resolution lands in the first
			// bucket it reaches: 1920x1080 gives 1.78 and goes to 16:9, while 1024x768 gives 1.33
			// and falls through to 4:3.
			if(aspectRatio >= 1.7f){
				sixteenByNine.Add(r);
			}else if(aspectRatio >= 1.6f){
				sixteenByTen.Add(r);
			}else if(aspectRatio >= 1.5f){
				threeByTwo.Add(r);
			}else{
				fourByThree.Add(r);
			}
		}

		for(int i = 0; i < sixteenByNine.Count; i++){
			print ("16:9 "+sixteenByNine[i].width+"x"+sixteenByNine[i].height);
		}

		for(int i = 0; i < sixteenByTen.Count; i++){
			print ("16:10 "+sixteenByTen[i].width+"x"+sixteenByTen[i].height);
		}

		for(int i = 0; i < threeByTwo.Count; i++){
			print ("3:2 "+threeByTwo[i].width+"x"+threeByTwo[i].height);
		}

		for(int i = 0; i < fourByThree.Count; i++){
			print ("4:3 "+fourByThree[i].width+"x"+fourByThree[i].height);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ButtonClicked(int x, int y){
		Screen.SetResolution (x, y, Screen.fullScreen);
	}

}
