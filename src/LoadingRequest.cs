/*
 * Shows a blocking loading view before each send and hides it through the OnFinish event.
 */
using Pelvazo.Common.Ui;

public abstract class LoadingRequest<T> : DefaultRequest<T>
{
    public LoadingView.Option option;

    public LoadingRequest() : base()
    {
        this.OnFinish += onFinish;

        option = new LoadingView.Option();
        option.type = LoadingView.Option.LoadingType.NOW_LOADING;
        option.color = new UnityEngine.Color(0f, 0f, 0f, 0.5f);
        // With autoHide off, the view stays up until Hide is called, as onFinish does.
        option.autoHide = false;
    }

    public override void Send()
    {
        SingletonMonoBehaviour<LoadingView>.Instance.Show(option);

        base.Send();
    }

    void onFinish(bool error)
    {
        SingletonMonoBehaviour<LoadingView>.Instance.Hide();
    }
}
