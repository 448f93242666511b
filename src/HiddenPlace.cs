/*
 * Trigger volume that marks the player as hidden while a collider tagged Player is inside it.
 * UpdateArea in ClownFearSystem skips its drain while the player is hidden.
 */
using UnityEngine;

public class HiddenPlace : MonoBehaviour {
    PlayerMentalHealth myPlayerMentalInstance;

    // Use this for initialization
    void Start () {
        myPlayerMentalInstance = PlayerMentalHealth.Instance;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider _col)
    {
        if (_col.tag == "Player")
        {
            myPlayerMentalInstance.SetIsHidden(true);
        }
    }

    void OnTriggerExit(Collider _col)
    {
        if (_col.tag == "Player")
        {
            myPlayerMentalInstance.SetIsHidden(false);
        }
    }
}
