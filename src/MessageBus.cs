/*
 * A process-wide singleton hub that routes messages by their exact type to subscribed handlers.
 * Each handler is stored with an owner id, so whole groups can be removed or counted per owner.
 * Sticky messages are kept separately, at most one per type, until PublishSticky hands them to the
 * subscribers present at that moment. Publish and PublishSticky call handlers on a copy of the
 * subscriber list, so handlers may subscribe or unsubscribe during delivery.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

internal sealed class MessageBus : MessageHub
{
    /// <summary>
    /// Keyed by typeof(T) at subscribe time, so a handler for a base type never receives
    /// derived-type messages.
    /// </summary>
    private readonly ConcurrentDictionary<Type, List<IdentifiedPayload>> HC_Dialogs = new();
    /// <summary>
    /// Held sticky messages; matching uses the exact runtime type.
    /// </summary>
    private List<ObjectBase> NC_Dialogs = new();
    public MessageBus()
    {
    }

    private static readonly MessageHub _instance = new MessageBus();

    public static MessageHub GetInstance()
    {
        return _instance;
    }

    public void Publish<T>(T dialog)
        where T : ObjectBase
    {
        if (HC_Dialogs.TryGetValue(typeof(T), out var dialogs))
        {
            foreach (var dialogSetting in dialogs.ToArray())
            {
                ((Action<T>)dialogSetting.GetPayload())(dialog);
            }
        }
    }

    public void SetSticky<T>(T dialog)
        where T : ObjectBase
    {
        // A second sticky message of a type already held is dropped and the first one stays.
        if (NC_Dialogs.Where(k => k.GetType().Equals(typeof(T))).Count() == 0)
            NC_Dialogs.Add(dialog);
    }

    public int GetStickyCount()
    {
        return NC_Dialogs.Count;
    }

    public void ClearSticky()
    {
        NC_Dialogs.Clear();
    }

    public void Subscribe<T>(Action<T> action, Guid loadId = default(Guid))
        where T : ObjectBase
    {
        // GetOrAdd creates the list once per type; the lock then guards the shared list against a
        // concurrent Unsubscribe.
        var list = HC_Dialogs.GetOrAdd(typeof(T), _ => new List<IdentifiedPayload>());
        lock (list)
        {
            list.Add(new IdentifiedPayload(action, loadId));
        }
    }

    public void Unsubscribe<T>(Action<T> action)
        where T : ObjectBase
    {
        if (HC_Dialogs.TryGetValue(typeof(T), out var dialog))
        {
            lock (dialog)
            {
                // Walks a copy so removal doesn't break the enumeration, and removes every
                // registration equal to the handler, not just the first.
                foreach (var dialogSetting in dialog.ToList())
                {
                    if ((Action<T>)dialogSetting.GetPayload() == action)
                    {
                        dialog.Remove(dialogSetting);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subscriptions made without an owner id carry Guid.Empty, so passing Guid.Empty removes all
    /// of them at once.
    /// </summary>
    public void UnsubscribeOwner(Guid uiguid)
    {
        foreach (var dialgSetting in HC_Dialogs)
        {
            foreach (var dialgSetting2 in dialgSetting.Value.ToList())
            {
                if (dialgSetting2.GetId().Equals(uiguid))
                    dialgSetting.Value.Remove(dialgSetting2);
            }
        }
    }

    public int CountOwned(Guid uiguid)
    {
        int i = 0;
        foreach (var dialgSetting in HC_Dialogs)
        {
            foreach (var dialgSetting2 in dialgSetting.Value.ToList())
            {
                if (dialgSetting2.GetId().Equals(uiguid))
                    i++;
            }
        }
        return i;
    }

    public void ClearSubscribers()
    {
        HC_Dialogs.Clear();
    }

    public void PublishSticky<T>()
    {
        foreach (var dialog in NC_Dialogs.ToList())
        {
            if (!dialog.GetType().Equals(typeof(T)))
                continue;

            // The cast goes through object because T has no ObjectBase constraint here; the type
            // check above makes it valid.
            var myDialog = (T)((object)dialog);

            // A sticky message with no subscriber for its type is skipped and still lost by the
            // Clear below.
            if (!HC_Dialogs.TryGetValue(typeof(T), out var dialogs))
                continue;

            var dialogArray = dialogs.ToArray();
            for (var i = 0; i < dialogArray.Length; i++)
            {
                var dialogSetting = dialogArray[i];
                NC_Dialogs.Remove(dialog);
                ((Action<T>)dialogSetting.GetPayload())(myDialog);
            }
        }

        // Clears every held sticky message, including those of types other than T.
        NC_Dialogs.Clear();
    }
}
