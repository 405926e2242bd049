/*
 * Declares a dungeon UI that adds nothing to DungeonUI's behaviour.
 */
using UnityEngine;

class ChallengeDungeonUI : DungeonUI {
	public ChallengeDungeonUI() : base(){
	}
}
