// Stand-in for Unity's UnityEngine.Purchasing Product: a store product with its
// localized price text (the SIS stand-in creates them from the shipped store items).
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductMetadata metadata { get; private set; }
		public Product(string localizedPriceString)
		{
			metadata = new ProductMetadata { localizedPriceString = localizedPriceString };
		}
	}
}
