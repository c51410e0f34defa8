// Stand-in for Unity IAP's UnityEngine.Purchasing.Product (with its definition and metadata).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        /// <summary>
        /// Only the id is held; Unity IAP's definition also has storeSpecificId and type.
        /// </summary>
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; }
        public Product(string id, string localizedPriceString, string receipt)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(localizedPriceString);
            this.receipt = receipt;
        }
    }
}
