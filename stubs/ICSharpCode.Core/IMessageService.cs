// Stand-in for ICSharpCode.Core's IMessageService: src/ only hands it on, and calls none of its members.
namespace ICSharpCode.Core.Services
{
    public interface IMessageService
    {
    }
}
