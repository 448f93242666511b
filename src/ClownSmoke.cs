using UnityEngine;

public class ClownSmoke : MonoBehaviour {
	[Header("ClownSmoke - Settings")]
	public ParticleSystem[] ParticleSystems;	//Array: ParticleSystem - Stores the ParticleSystems, is specified in the Inspector panel inside the Unity Editor
	public bool playAtBeginning = true;
	public float originalRate = 25;			//Float: Stores the emission rate of the particle system
	public float burstTime = 0.5f;			//Float: the ammount of time a burst lasts
	private float burst = 0;			//Varialble to Control the Burst Function
	//4 Functions, 3 public: MakeBurst() is used to set the rate of the paticle to a desired rate, StopParticles() to stopparticles immediadetly, PlayParticles() to play it back
	//1 private: UpdateBurst()
	//Create a burst with a desired emission rate, the burst will last for the "burstTime" seconds
	public void MakeBurst(float _quantity){
		for(int i = 0; i < ParticleSystems.Length; i++){
			ParticleSystems[i].emissionRate = _quantity;
		}
		// The burst lasts until UpdateBurst has counted this back down to zero; a second call
		// restarts the full burstTime and replaces the rate.
		burst = burstTime;
	}

	//Stops all the emissions from the particle sistems
	public void StopParticles(){
		for(int i = 0; i < ParticleSystems.Length; i++){
			ParticleSystems[i].Stop();
		}
	}

	//Play the particles emission from all particle systems
	public void PlayParticles(){
		for(int i = 0; i < ParticleSystems.Length; i++){
			ParticleSystems[i].Play();
		}
	}

	//Checks if there is a time of burst
	private void UpdateBurst(){
		//checks if burst timer is less or equal to 0, if it is then it restores the emmission of the particle to his original rate
		if(burst <= 0f){
			for(int i = 0; i < ParticleSystems.Length; i++){
				ParticleSystems[i].emissionRate = originalRate;
			}
		}
		//if burst is larger than 0 it counts it down with the help of the deltatime
		if(burst > 0){
			// Can go below zero; the restore above then runs from the following frame. Example:
			// burstTime 0.5 at 60 fps ends after about 30 frames.
			burst -= Time.deltaTime;
		}
	}

	//Set the emission of all particle systems to their original rate
	void Start () {
		for(int i = 0; i < ParticleSystems.Length; i++){
			ParticleSystems[i].emissionRate = originalRate;
		}
	}

	//Constantly check for the burst timer
	void Update(){
			UpdateBurst();
	}
}
