namespace Lantano.LORBELIA.MAUI
{
    public partial class Resource
    {
    }
}
