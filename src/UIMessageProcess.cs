using System.Collections.Generic;

public class UIMessage
{
    public UIMessageDefine messageID;

    public int param1;
    public int param2;
    public int param3;
    public int param4;
}

/// <summary>
/// Broadcasts UI messages to every registered listener, in the order they registered.
/// </summary>
public class UIMessageProcess : Immortal<UIMessageProcess>
{
    public delegate void OnMessage(UIMessage message);

    List<OnMessage> listenerList = new List<OnMessage>();

    public void AddListener( OnMessage func )
    {
        listenerList.Add(func);
    }

    public void RemoveListener( OnMessage func )
    {
        listenerList.Remove(func);
    }

    public void ProcessMessage( UIMessage message )
    {
        // The count is read on every pass, so a listener added while messages are being sent still
        // receives the current message.
        for (int i = 0; i < listenerList.Count; ++i)
        {
            OnMessage listener = listenerList[i];
            listener(message);
            // A listener removed during its call shifts the rest down one place; the same index is
            // read again so the next listener is not skipped.
            if (i >= listenerList.Count || listenerList[i] != listener)
                --i;
        }
    }

}
