/*
 * Throwable elemental attack item: value1 is base power, passed through player.modifyPower, and
 * value2 is the trigger correction.
 */
using UnityEngine;

/// <summary>
/// 攻撃道具.
/// 敵に固定ダメージ.
/// </summary>
public class AttackItem : AbstractPortableElementItem {

	public AttackItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.Attack;
		}
	}

	public override bool throwable {
		get {
			return true;
		}
	}

	public uint power {
		get {
			return master.value1;
		}
	}

	public uint correction {
		get {
			return master.value2;
		}
	}

	public override ITask createTaskOnUse () {
		var tasks = new TaskQueue();

		// Damage is computed when this step runs, and the attacked task is then appended to the
		// same queue.
		tasks.add(()=> {
			var power = player.modifyPower(this.power);
			var damage = correctValueByTrigger(power, correction);
			var effect = master.effect ?? EffectTypeUtil.getDefaultAttackEffect(element);
			tasks.add(enemy.createAttackedTask(effect, damage, element, 0));
		});

		return tasks;
	}
}
