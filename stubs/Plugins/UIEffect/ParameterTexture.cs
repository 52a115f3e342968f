// Stand-in for UIEffect's ParameterTexture (Coffee.UIExtensions), which the vendored IParameterTexture
// (src/Coffee/UIExtensions/CoreEnums.cs) names; the effects that fill it are not part of the program.
namespace Coffee.UIExtensions
{
    public class ParameterTexture
    {
    }
}
