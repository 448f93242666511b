/*
 * Lets other code activate, deactivate or destroy this component's own GameObject.
 */
using UnityEngine;

public class GameObjectController : MonoBehaviour {
    public void DoSetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

    public void DoDestroy()
    {
        Destroy(gameObject);
    }
}
