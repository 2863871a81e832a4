// Stand-in for the Fyber SDK's AssetStorage, the type of Test.stor: no member is used.
namespace FyberPlugin
{
    public class AssetStorage { }
}
