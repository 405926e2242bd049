/*
 * Three-hit combo driven by the action string: a click in idle01 plays attack01, and a click
 * during an attack sets nextactionflag so onNextAttack chains to attack02 or attack03. Once the
 * current attack clip stops, it cross-fades back to idle01.
 */
using UnityEngine;

public class testmage : MonoBehaviour {

	public string action;
	public bool nextactionflag;
	// Use this for initialization
	void Start () {
		action = "idle01";
		nextactionflag = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(action == "idle01"){
			if(Input.GetMouseButtonDown(0)){
				action = "attack01";
				animation.Play(action);

			}
		}else if(action == "attack01"||action == "attack02"||action =="attack03"){
			if(!animation.IsPlaying(action)){
				action = "idle01";
				animation.CrossFade(action,0.1f);

			}

			if(Input.GetMouseButtonDown(0)){
				nextactionflag = true;

			}
		}
		// The camera parent is looked up by name every frame and moved to this object.
		GameObject.Find("cameraparent").transform.position = transform.position;
	}

	void onNextAttack(){
		if(nextactionflag){
			if(action == "attack01"){
				action = "attack02";
				animation.Play(action);
			}else if(action == "attack02"){
				action = "attack03";
				animation.Play(action);
			}
			
		}
		nextactionflag = false;
	}

	void onAttack(){
	}



	void onCameraaction(string ani){
		GameObject.Find("cameraparent").GetComponentInChildren<Camera>().animation.Play(ani);
	}







}
