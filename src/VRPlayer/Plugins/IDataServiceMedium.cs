/*
 * Calls to start, bind, refresh and stop a scanning service, to ask whether it is searching, and
 * to register the callback that receives the videos.
 */
namespace VRPlayer.Plugins
{
    // 本地数据扫描服务的接口
    public interface IDataServiceMedium
    {
        void StartRefresh();

        void StopRefresh();

        void StartService();

        void StopService();

        void BindService();

        void UnbindService();

        bool IsSearching();

        void GetVideosByCallback();

        void SetDataServiceMediumCallback(AndroidDataServiceMediumCallback callback);
    }
}
