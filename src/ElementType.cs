/// <summary>
/// Element kinds: Text, Shape, Image and WebPage.
/// </summary>
public enum ElementType
{
    Text,
    Shape,
    Image,
    WebPage
}
