/*
 * Finishes once a given span of Unity frame time has passed, summing Time.deltaTime on each
 * update.
 */
using UnityEngine;

//==============================
// Class
//==============================
/// <summary>
/// 待機タスク
/// </summary>
public class WaitTask : ITask
{
    //==============================
    // 変数
    //------------------------------
    // 経過時間
    float _elapsedTime = 0.0f;

    // 完了
    bool _finished = false;
    
    // 待機時間
    float _duration = 1.0f;

    //==============================
    // ITask
    //------------------------------
    // 処理完了しているかを返す
    public bool finished { get { return _finished; } }

    //==============================
    // コンストラクタ
    //------------------------------
    public WaitTask(float duration)
    {
        _duration = duration;
    }

    //==============================
    // Method
    //------------------------------
    // 更新
    public virtual void update()
    {
        if (_finished)
        {
            return;
        }
        // 経過時間の計算
        _elapsedTime += Time.deltaTime;
        // 待機完了
        if (_elapsedTime >= _duration)
        {
            // The check comes after the addition, so a zero or negative duration finishes on the
            // first update; e.g. 0.5 seconds at 0.02 per frame finishes after about 25 updates.
            _finished = true;
        }
    }
}
