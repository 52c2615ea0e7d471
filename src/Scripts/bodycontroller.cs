/*
 * Stores one body's state in double precision: planar position x,y, pending displacement chx,chy,
 * velocity and accumulated force, which the starter script on the main camera integrates each
 * frame. Initialisation sets position, mass, size and colour. Update copies x,y onto the
 * transform, and shift-clicking removes the body from the starter's list.
 */
using UnityEngine;

public class bodycontroller : MonoBehaviour {

	public double x, y, chx, chy, vx, vy;
	public double Fx, Fy;
	public float mass, size;

	private Transform bodyTransform;

	void Awake () {
		bodyTransform = transform;
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Random placement: each coordinate gets a random sign and a magnitude up to 250, and each
	/// velocity component a magnitude up to 50.
	/// </summary>
	public void bodyInit() {
	if(Random.value * 10 <= 5)
		x = Random.value * 250;
	else
		x = -Random.value * 250;
		
		if(Random.value * 10 <= 5)	
		y = Random.value * 250;
	else	
		y = -Random.value * 250;
		bodyTransform.position = new Vector3((float)x, 0, (float)y);
		
		// RoundToInt of a value in 0..5 picks a power from 0 to 5, so mass runs from about 1 to
		// about 100001; a power of 3 gives mass near 1000 and size near 3.5.
		mass = Mathf.Pow(10,Mathf.RoundToInt(Random.value * 10 / 2) ) + Random.value;
		size = Mathf.Log10(mass) + 0.5f;
		bodyTransform.localScale = new Vector3(size, 1, size);

	if(Random.value * 10 <= 5)
		vx = Random.value * 50;
	else
		vx = -Random.value * 50;
		
		if(Random.value * 10 <= 5)	
		vy = Random.value * 50;
	else	
		vy = -Random.value * 50;
		
		RefreshColor();
	}
	
	public void bodyInit(float xx, float yy, float m, float vxx, float vyy) {
		x = xx;
		y = yy;
		vx = vxx;
		vy = vyy;
		bodyTransform.position = new Vector3((float)x, 0, (float)y);
		
		 // m is a power of ten, so m = 3 gives a mass near 1000 plus a random fraction below 1.
		 mass = Mathf.Pow(10,m) + Random.value;
		 size = Mathf.Log10(mass) + 0.5f;
		 bodyTransform.localScale = new Vector3(size, 1, size);

		RefreshColor();
	}

	// Update is called once per frame
	void Update () {
		// The simulation moves x and y; the transform only mirrors them, with y mapped to world Z.
		bodyTransform.position = new Vector3((float)x, 0, (float)y);
	}

	void OnMouseDown () {
		if(Input.GetKey(KeyCode.LeftShift) && Input.GetMouseButtonDown(0)) { 
			starter stscript = Camera.mainCamera.GetComponent("starter") as starter;
			// Finds this body in the starter's list, destroys it and lowers the shared count; the
			// elapsed time resets once no bodies remain.
			for(int i = 0; i < stscript.bodyNumber; i++) {
				if(stscript.bodyList[i] == gameObject) {
				Object.Destroy(stscript.bodyList[i].gameObject); 
				stscript.bodyList.RemoveAt(i);
				stscript.bodyNumber--;
				if(stscript.bodyNumber == 0) stscript.timesince = 0;
				}}
		}
	}
	
	void OnGUI () {
	
	}

	// Blue for the lightest, shading to red as Log10(mass) goes from 0 to 7.
	public void RefreshColor() {
		float l = Mathf.Log10(mass);
		renderer.material.color = new Color(l / 7, 0, 1 - l / 7, 1);
	}
}
