/*
 * Declares conversion of an object to and from a string-keyed dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ISerialized
{
	Dictionary<string, object> Serialize ();

	void Deserialize (Dictionary<string, object> data);
}
