/*
 * A suspendable event whose arguments carry a list of changed keys, so items fired while the event
 * is held can be batched into one notification. Each FireEvent hands SuspendableEvent's
 * TryInvokeEvent both the arguments and a callback that records the items in a pending list.
 * ResumeFiring turns that list into one argument object, empties it and passes it to Resume
 * together with the caller's flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
   public class CumulativeEventArgs<TKey> : EventArgs
   {
      public readonly IList<TKey> ChangedKeys;

      public CumulativeEventArgs(IEnumerable<TKey> keys)
      {
         QUAREVIAUtils.VerifyArgumentNotNull(keys, "keys");
         // The keys are copied, so later changes to the caller's collection do not alter the
         // arguments.
         ChangedKeys = new List<TKey>(keys);
      }

      public CumulativeEventArgs(TKey key)
      {
         ChangedKeys = new List<TKey>(1);
         ChangedKeys.Add(key);
      }

      public static readonly CumulativeEventArgs<TKey> Empty = new CumulativeEventArgs<TKey>(new List<TKey>());
   }

   [DebuggerDisplay("Is suspended: [{_isChangedSuspended}], Pending requests: [{_pendingKeys.Count}]")]
   public class CumulativeEvent<TItem> : SuspendableEvent<CumulativeEventArgs<TItem>>
   {
      private readonly List<TItem> _pendingItems = new List<TItem>();

      [SuppressMessage(
         "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0",
         Justification = "args.ChangedKeys is verified in CumulativeEvenArgs constructor. Stop FxCop analysis.")]
      public void FireEvent(TItem item)
      {
         TryInvokeEvent(new CumulativeEventArgs<TItem>(item), () => _pendingItems.Add(item));
      }

      [SuppressMessage(
         "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0",
         Justification = "args.ChangedKeys is verified in CumulativeEvenArgs constructor. Stop FxCop analysis.")]
      public override void FireEvent(CumulativeEventArgs<TItem> args)
      {
         TryInvokeEvent(args, () => _pendingItems.AddRange(args.ChangedKeys));
      }

      [SuppressMessage(
         "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0",
         Justification = "args.ChangedKeys is verified in CumulativeEvenArgs constructor. Stop FxCop analysis.")]
      public override void ResumeFiring(bool isFirePendingRequests)
      {
         // create notification with all pending changes
         CumulativeEventArgs<TItem> pendingCumulativeChanges = new CumulativeEventArgs<TItem>(_pendingItems);
         // clear all changed instruments
         _pendingItems.Clear();
         // The arguments hold their own copy of the pending items, so clearing the list first does
         // not empty them. Duplicates are kept, so an item fired twice appears twice.
         Resume(isFirePendingRequests, pendingCumulativeChanges);
      }
   }
}
