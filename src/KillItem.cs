/*
 * Temporary item that, when its task runs, shows damage equal to the enemy's current hp and calls
 * the enemy's onDead.
 */
using UnityEngine;

public class KillItem : AbstractTemporaryItem {

	public KillItem() : base(null) {
		master.name = "一撃必殺";
		master.description = "一撃必殺";
		// Copies the overridden Kill type into the fresh master.
		master.type = type;
	}

	public override ItemType type {
		get {
			return ItemType.Kill;
		}
	}
	
	public override ITask createTaskOnUse () {
		var tasks = new TaskQueue();
		tasks.add(()=> {
			scene.addEnemyDamageEffect(enemy, new DamageResult(enemy.hp));
			enemy.onDead();
		});

		return tasks;
	}
}
