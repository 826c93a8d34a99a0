/*
 * Each frame copies Main's rotation onto this object and adds rot to the raw quaternion y
 * component, not to an angle.
 */
using UnityEngine;

public class BoatPosition : MonoBehaviour {
    public GameObject Main;
    public float rot;

	void Start () {
        if (Main == null)
	    {
            throw new MissingComponentException("Main is not attached!");
	    }
	}
	
	void Update () {
        Quaternion Q = Main.transform.rotation;
        Q.y = Q.y + rot;
        transform.rotation = Q;

	}
}
