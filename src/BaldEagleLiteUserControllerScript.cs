/*
 * Maps player input onto the character component on this GameObject: Update sends one-shot presses
 * and held N/U pitch changes, FixedUpdate copies the movement axes each physics step.
 */
using UnityEngine;

public class BaldEagleLiteUserControllerScript : MonoBehaviour {
	public BaldEagleLiteCharacterScript baldEagleLiteCharacter;
	public float upDownInputSpeed=3;
	// Use this for initialization
	void Start () {
		baldEagleLiteCharacter=GetComponent<BaldEagleLiteCharacterScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Jump")){
			baldEagleLiteCharacter.Soar();
		}
		
		if(Input.GetKeyDown(KeyCode.H)){
			baldEagleLiteCharacter.Hit();
		}
		
		if(Input.GetButtonDown("Fire1")){
			baldEagleLiteCharacter.Attack();
		}
		
		if(Input.GetKey(KeyCode.N)){
			// Held N lowers upDown by upDownInputSpeed per second, clamped to -1..1; at the
			// default 3, going from 0 to -1 takes a third of a second.
			baldEagleLiteCharacter.upDown=Mathf.Clamp(baldEagleLiteCharacter.upDown-Time.deltaTime*upDownInputSpeed,-1,1);
		}
		
		if(Input.GetKey(KeyCode.U)){
			baldEagleLiteCharacter.upDown=Mathf.Clamp(baldEagleLiteCharacter.upDown+Time.deltaTime*upDownInputSpeed,-1,1);
		}
	}
	
	void FixedUpdate () {
		float v = Input.GetAxis ("Vertical");
		float h = Input.GetAxis ("Horizontal");
		
		
		baldEagleLiteCharacter.forwardAcceleration=v;
		baldEagleLiteCharacter.yawVelocity=h;
	}
	
	}
