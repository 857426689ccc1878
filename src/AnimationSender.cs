using UnityEngine;
using System.Collections.Generic;

public class AnimationSender : MonoBehaviour {

	public List<CustomEventRaiser> customEventList = new List<CustomEventRaiser>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
