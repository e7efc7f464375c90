/*
 * Throwable elemental item whose damage is value1 percent of the enemy's current hpOrShield, then
 * corrected by value2 when the trigger effect is present.
 */
using UnityEngine;

/// <summary>
/// 攻撃道具(割合).
/// 敵の現在HPに対して固定割合ダメージ.
/// </summary>
public class AttackRatioItem : AbstractPortableElementItem {

	public AttackRatioItem(ItemMasterData data) : base(data) {}

	public override ItemType type {
		get {
			return ItemType.AttackRatio;
		}
	}

	public override bool throwable {
		get {
			return true;
		}
	}

	public uint ratio {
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

		tasks.add(()=> {
			// Example: ratio 25 against 400 hpOrShield gives 0.25 × 400 = 100 before correction.
			var damage = MathUtil.roundToUint(ratio * 0.01f * enemy.hpOrShield);
			damage = correctValueByTrigger(damage, correction);
			var effect = master.effect ?? EffectTypeUtil.getDefaultAttackEffect(element);
			tasks.add(enemy.createAttackedTask(effect, damage, element, 0));
		});

		return tasks;
	}
}
