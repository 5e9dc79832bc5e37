/*
 * Writes the bundle version into the Text: version 1.2 with build 34 gives "v 1.2.b34", and an
 * empty build drops ".b".
 */
using UnityEngine;

public class VersionLabel : MonoBehaviour {

	void Start () {
		this.GetComponent<UnityEngine.UI.Text>().text = "v " + CurrentBundleVersion.version + 
            (string.IsNullOrEmpty(CurrentBundleVersion.build) ? string.Empty : ".b"+ CurrentBundleVersion.build);
	}

}
