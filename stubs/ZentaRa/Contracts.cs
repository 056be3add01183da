// Stand-in for the ZentaRa product's data contracts, infotype modes and security utility.
namespace SolreraIS.ZentaRa.Product.Core.DataContract
{
    public class SolreraResult
    {
    }

    public class MessageResult
    {
        public string code { get; set; }
        public string text { get; set; }
        public string type { get; set; }
        public string action { get; set; }
    }

    public class MinovaResult
    {
        public MessageResult message { get; set; }
        public bool success { get; set; }
    }
}

namespace SolreraIS.ZentaRa.Product.Core.BusinessComponent
{
    public enum InfotypeMode
    {
        Insert,
        Update,
        Delete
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
