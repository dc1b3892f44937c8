/*
 * Supplies a multicast receiver configuration for tests in which only the buffer size and expected
 * payload type can be read; reading the group id, group type, interface addresses, multicast IP or
 * port throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using QUAREVIA.Framework.Core.MulticasterContract;
using QUAREVIA.Framework.Domain.DataContract.Communication;

namespace QUAREVIA.Framework.Test.Mocks.Multicaster
{
  [ExcludeFromCodeCoverage]
  internal class MockMulticastReceiverConfiguration :
      IMulticastReceiverConfiguration
  {
    public int MulticastGroupId
    {
      get { throw new NotImplementedException(); }
    }
    
    public MulticastGroupType MulticastGroupType
    {
      get { throw new NotImplementedException(); }
    }

    public IList<IPAddress> InterfaceAddresses
    {
      get { throw new NotImplementedException(); }
    }

    public IPAddress MulticastIP
    {
      get { throw new NotImplementedException(); }
    }
    
    public int PortNumber
    {
      get { throw new NotImplementedException(); }
    }
    
    /// <summary>
    /// Fixed value of 2,000,000, returned on every read.
    /// </summary>
    public int BufferSize { get { return 2 * 1000 * 1000; } }

    public PayloadDataType ExpectedPayloadDataType { get { return PayloadDataType.Base; } }
  }
}
