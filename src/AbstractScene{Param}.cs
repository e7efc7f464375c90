/// <summary>
/// Typed scene base. param is cast to Param, and onReceiveParam asserts that a non-null incoming
/// parameter is a Param before storing it; a null parameter is stored without a check.
/// </summary>
public abstract class AbstractScene<Param> : AbstractScene
where Param : AbstractSceneParam
{
    public new Param param
    {
        get { return (Param)base.param; }
        protected set { base.param = value; }
    }
    
    protected override void onReceiveParam(AbstractSceneParam param)
    {
        if (param != null)
        {
            DebugUtil.assert(
                (param is Param),
                "param is not " + typeof(Param).Name
            );
        }

        base.onReceiveParam(param);
    }
}
