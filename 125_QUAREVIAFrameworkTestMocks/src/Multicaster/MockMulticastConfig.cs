/*
 * Answers multicast group lookups from a dictionary the test supplies, mapping each group type to
 * its group ids. ReceiverConfiguration hands back a fresh mock for any group id. The receiver
 * list, sender configuration, throttling and protocol members throw NotImplementedException, so
 * tests can rely only on group lookups and receiver configurations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.MulticasterContract;

namespace QUAREVIA.Framework.Test.Mocks.Multicaster
{
    [ExcludeFromCodeCoverage]
    public class MockMulticastConfig : IMulticastConfiguration
    {
        /// <summary>
        /// The initializer's empty dictionary is replaced by the constructor argument, which is
        /// held by reference, so later test edits to it show up in lookups.
        /// </summary>
        private readonly Dictionary<MulticastGroupType, List<int>> _groupsByType = new Dictionary<MulticastGroupType, List<int>>();
        public MockMulticastConfig(Dictionary<MulticastGroupType, List<int>> groupsByType)
        {
            _groupsByType = groupsByType;
        }

        public int[] Receivers
        {
            get { throw new NotImplementedException(); }
        }

        public IMulticastReceiverConfiguration ReceiverConfiguration(int groupId)
        {
            // groupId is ignored; each call returns a new instance.
            return new MockMulticastReceiverConfiguration();
        }

        public IMulticastSenderConfiguration SenderConfiguration(int groupId)
        {
            throw new NotImplementedException();
        }

        public IList<int> GetGroupIdsByType(MulticastGroupType groupType)
        {
            List<int> result;
            // A known type returns the stored list object itself, so callers that modify it change
            // the mock's data; an unknown type gets a new empty list instead of null.
            if (_groupsByType.TryGetValue(groupType, out result))
                return result;
            return new List<int>();
        }

        public bool ThrottlingEnabled
        {
            get { throw new NotImplementedException(); }
        }

        public uint ThrottlingQueueSize
        {
            get { throw new NotImplementedException(); }
        }

        public uint ThrottlingMaxRate
        {
            get { throw new NotImplementedException(); }
        }

        public MulticastProtocol Protocol
        {
            get { throw new NotImplementedException(); }
        }

        public event EventHandler<MulticastConfigurationChangedEventArgs> MulticastConfigurationChanged;
    }
}
