/*
 * A debuff that damages its holder by a fixed amount, stored in the first value slot, both while
 * continuing and at its end. Each damage pass spawns the poison effect, queues a wait on its
 * destruction when one was spawned, then applies damage and shows the number the character's
 * onDamage returned.
 */
using UnityEngine;

public class PoisonStatusEffect : AbstractStatusEffect {
	public PoisonStatusEffect(StatusEffectLocalData data): base(data) {
		// do nothing
	}
	
	public PoisonStatusEffect(uint waitCount, uint damageValue): base(StatusEffectType.Poison, waitCount, damageValue, 0, 0) {
		// do nothing
	}
	
	public PoisonStatusEffect(StatusEffectMasterData data): base(data) {
		// do nothing
	}
	
	
	//============================================================
	// インスタンス変数:virtual
	//============================================================
	public override ResourcePath.Effect? effect {
		get {
			return ResourcePath.Effect.Debuff_Poison;
		}
	}
	
	public override Sprite sprite {
		get {
			return reference.debuff_poison;
		}
	}
	
	
	//============================================================
	// インスタンス変数:独自
	//============================================================
	public uint damageValue {
		get {
			return value1;
		}
	}
	
	
	//============================================================
	// インスタンスメソッド:virtual
	//============================================================
	public override ITask createTaskOnContinue(AbstractBattleCharacter battleCharacter) {
		TaskQueue tasks = new TaskQueue();
		
		// The effect and damage steps are added from inside this step, so nothing touches the
		// scene or the character until the queue runs it.
		tasks.add(() => {
			tasks.add(createEffectTask(battleCharacter));
			
			tasks.add(() => {
				// The number shown is whatever onDamage returns, not damageValue itself.
				uint value = battleCharacter.onDamage(damageValue);
				scene.addDamageEffect(battleCharacter, new DamageResult(value));
			});
		});
		
		return tasks;
	}
	
	/// <summary>
	/// The final turn deals the same damage as any other turn.
	/// </summary>
	public override ITask createTaskOnEnd(AbstractBattleCharacter battleCharacter) {
		return createTaskOnContinue(battleCharacter);
	}
	
	
	//============================================================
	// インスタンスメソッド
	//============================================================
	private ITask createEffectTask(AbstractBattleCharacter battleCharacter) {
		TaskQueue tasks = new TaskQueue();
		
		tasks.add(() => {
			AnimatorEffect effect = scene.addEffect(ResourcePath.Effect.Debuff_Poison, battleCharacter);
			
			if (effect != null) {
				tasks.addWaitForDestroy(effect);
			}
		});
		
		return tasks;
	}
}
