namespace Monetization.Model.FVC
{
    /// <summary>
    /// The packs sold together in the super sale and their full and discounted price.
    /// </summary>
    public class SuperSalePacksSetModel
    {
        public SuperSalePacksSetModel(SuperSalePacksSet superSalePacksSet, double price, double discountPrice)
        {
            SuperSalePacksSet = superSalePacksSet;
            Price = price;
            DiscountPrice = discountPrice;
        }

        public SuperSalePacksSet SuperSalePacksSet { get; }

        public double Price { get; }

        public double DiscountPrice { get; }
    }
}
