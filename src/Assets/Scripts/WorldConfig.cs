/*
 * Editor-made asset that stores the list of World definitions.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldConfig : ScriptableObject {

	#region Editor

	public List<World> worlds;
	#endregion
}
