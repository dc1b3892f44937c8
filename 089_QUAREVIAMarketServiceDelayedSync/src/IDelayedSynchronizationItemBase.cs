namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine
{
   /// <summary>
   /// Interface for the common delayed synchronization items.
   /// </summary>
   /// <typeparam name="I">Type of the subjacent item.</typeparam>
   internal interface IDelayedSynchronizationItemBase<I>
   {
      /// <summary>
      /// Name of the item.
      /// </summary>
      string Name { get ; }

      /// <summary>
      /// Indicates switch to subjacent study manager.
      /// </summary>
      void SwitchToSubjacentObjectState() ;

      /// <summary>
      /// Indicates beginning of synchronization of subjacent study manager with the supra study manager.
      /// </summary>
      void SwitchToInProgressState() ;

      /// <summary>
      /// Indicates repeated synchronization from scratch.
      /// </summary>
      void SwitchToUnattachedState() ;

      /// <summary>
      /// Apply subjacent object.
      /// </summary>
      /// <param name="subjacentItem">Subjacent object to apply.</param>
      void SetSubjacentItem(I subjacentItem) ;
   }
}
