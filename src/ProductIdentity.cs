/*
 * Plain holder for one product Guid with a getter and setter.
 */
using System;

internal sealed class ProductIdentity : ObjectBase
{
    private Guid productId;

    public Guid GetProductId()
    {
        return productId;
    }

    public void SetProductId(Guid value)
    {
        productId = value;
    }
}
