/*
 * Read-only status of one hash job: finished and error flags, hash, error text and size.
 */
namespace VRPlayer.Plugins
{
    // 异步计算Hash的结果
    public interface IComputeHashResult
    {
        bool IsFinished { get; }

        bool HasError { get; }

        string Hash { get; }

        string ErrorMessage { get; }

        long Size { get; }
    }
}
