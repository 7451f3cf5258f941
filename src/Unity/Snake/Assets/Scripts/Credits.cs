using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour {
	//all values have been tuned for a set set of parameters
	public Text creditText;
	public ScrollRect creditRect;
	public float creditScrollRate;

	public GameObject Background;
	public float backgroundScrollSpeed;

	private Vector3 mouseCoords;
	private Vector3 previousCoords;
	private float touchDeltaPosition;
	private bool touching;

	float whereToStop;
	float backgroundStart;
	// Use this for initialization
	void Start () {
		whereToStop = 1125.0f; // sprits off exact position size 6.1 part 2 size 120
		creditScrollRate = 3.85f;
		backgroundScrollSpeed = 0.39f;// purposly a odd number so it doesn't line up with movement number
		backgroundStart = Background.transform.localPosition.y; // start of background
	
	}
	
	// Update is called once per frame
	void Update () {
			if (Input.GetMouseButton (0)) {
				
				mouseCoords = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f));
				if (touching == false) {
					touchDeltaPosition = 0;
					touching = true;
					
				} else {
				
					touchDeltaPosition = mouseCoords.y - previousCoords.y;
				}
				previousCoords = mouseCoords;
				
			if(Background.transform.localPosition.y <= whereToStop){ // stops updates 
					if(Background.transform.localPosition.y >= backgroundStart){ // stops scrolling up
						creditRect.transform.position = new Vector3 (creditRect.transform.position.x, creditRect.transform.position.y + (touchDeltaPosition * 30f * Time.deltaTime) * creditScrollRate, creditRect.transform.position.z);
						Background.transform.position = new Vector3 (Background.transform.position.x, Background.transform.position.y + (touchDeltaPosition * 30f * Time.deltaTime) *backgroundScrollSpeed, Background.transform.position.z);
					} 
					
				}
			}
			else {
				touching = false;
				creditRect.transform.position = new Vector3 (creditRect.transform.position.x, creditRect.transform.position.y + (creditScrollRate * Time.deltaTime) , creditRect.transform.position.z);
				if(Background.transform.localPosition.y <= whereToStop){
					Background.transform.position = new Vector3 (Background.transform.position.x, Background.transform.position.y + (backgroundScrollSpeed * Time.deltaTime) , Background.transform.position.z);
				}else{
					Application.LoadLevel("StartMenu");
				}
			}
	}
	public void MenuButtonPressed(){
		Application.LoadLevel ("StartMenu");
	}
}
