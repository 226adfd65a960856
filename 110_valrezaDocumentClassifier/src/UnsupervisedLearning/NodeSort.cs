/*
 * Pairs a Kohonen map node with the list of feature vectors associated with it; both are kept by
 * reference and can be replaced through the properties.
 */
using System.Collections.Generic;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
   public class NodeSort
   {
      private KohonenMapNode node;
      private List<FeatureInputVektor> assotiated;

      public KohonenMapNode Node
      {
         get { return node; }
         set { node = value; }
      }
      public List<FeatureInputVektor> Assotiated
      {
         get { return assotiated; }
         set { assotiated = value; }
      }

      public NodeSort(KohonenMapNode node, List<FeatureInputVektor> assotiated)
      {
         this.assotiated = assotiated;
         this.node = node;
      }
   }
}
