/*
 * Base for view models, giving them public handler fields that views subscribe to for menu
 * enabling, view switches, menu refreshes and message boxes.
 */
using System;
using Avalonia.Threading;
using ZalraVan.Client.Events;
using ReactiveUI;

namespace ZalraVan.Client.ViewModels;

public class ViewModelBase : ReactiveObject
{
    public EventHandler<EnableDisableMenuEventArgs> EnableDisableMenuEventHandler;
    public EventHandler<OpenViewFromViewEventArgs> OpenViewFromViewEventHandler;
    public EventHandler RefreshMenuRequestEventHandler;
    public EventHandler<MessageBoxRequestEventArgs> MessageBoxRequestEventHandler;

    protected virtual void OnEnableDisableMenuEvent(EnableDisableMenuEventArgs e)
    {
        // Post queues the call on the UI thread at Send priority and returns at once, so these
        // raisers can be called from any thread. The handler field is read when the call runs, not
        // when it is posted.
        Dispatcher.UIThread.Post(
            () => { EnableDisableMenuEventHandler?.Invoke(this, e); }, DispatcherPriority.Send);
    }

    protected virtual void OnOpenViewFromViewEvent(OpenViewFromViewEventArgs e)
    {
        Dispatcher.UIThread.Post(
            () => { OpenViewFromViewEventHandler?.Invoke(this, e); }, DispatcherPriority.Send);
    }

    protected virtual void OnRefreshMenuRequestEvent()
    {
        Dispatcher.UIThread.Post(
            () => { RefreshMenuRequestEventHandler?.Invoke(this, EventArgs.Empty); }, DispatcherPriority.Send);
    }

    protected virtual void OnRequestMessageBox(MessageBoxRequestEventArgs e)
    {
        Dispatcher.UIThread.Post(
            () => { MessageBoxRequestEventHandler?.Invoke(this, e); }, DispatcherPriority.Send);
    }
}
