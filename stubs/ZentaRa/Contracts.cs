// Stand-in for the ZentaRa product's data contracts and security utility.
namespace SolreraIS.ZentaRa.Product.Core.DataContract
{
    public class SolreraResult
    {
    }
}

namespace SolreraIS.Core.Utility.Interfaces
{
    public interface ISecurity
    {
    }
}

namespace SolreraIS.Core.Utility.Implementations
{
    public class SecurityImplementation : SolreraIS.Core.Utility.Interfaces.ISecurity
    {
    }
}
