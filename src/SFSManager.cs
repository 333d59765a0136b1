/*
 * Makes sure the SFS singleton exists whenever this component is enabled, because reading
 * SFS.current creates it on demand.
 */
using UnityEngine;

public class SFSManager : MonoBehaviour {
	void OnEnable () {
		if(SFS.current == null) SFS.GenerateSFSObject();
	}
}
