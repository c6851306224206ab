// Stand-in for Unity's UnityEngine.Purchasing Product: a store product with its id and its
// localized price text (the SIS stand-in creates them from the shipped store items).
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public Product(string id, string localizedPriceString)
		{
			definition = new ProductDefinition { id = id };
			metadata = new ProductMetadata { localizedPriceString = localizedPriceString };
		}
	}
}
