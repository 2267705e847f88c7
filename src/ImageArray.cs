/// <summary>
/// Shows the image at index.
/// </summary>
public class ImageArray : PassegersArray
{
    public new int index
    {
        get { return base.index; }
        set
        {
            base.index = value;
            Show(value);
        }
    }
}
