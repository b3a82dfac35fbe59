/*
 * Initialises the Mipl library synchronously for the given application and records whether it
 * reported FW_ERR_NONE, so that teardown is only attempted after a successful initialisation.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using MiplWrapper;
using Sydalin.DAM.Infrastructure.Common;

namespace Sydalin.DAM.AppBase.Models
{
    public class AppInitializerModel
    {
        #region private members

        private volatile bool _isMiplInited;

        #endregion

        public void InitMipl(DAMPathsProvider pathsProvider, ApplicationIDEnum applicationIDEnum)
        {
            var miplContext = GetMiplContext(applicationIDEnum);

            // Initialize runs on a thread-pool thread while the caller blocks on Wait, so InitMipl
            // returns only after Mipl has finished. The flag is volatile because it is written on
            // that other thread. An exception thrown inside Initialize reaches the caller wrapped
            // in an AggregateException.
            var miplInitializeTask = Task.Run(() =>
                _isMiplInited = MiplInit.Initialize(miplContext, pathsProvider.GetAppSettingsFolder()) ==
                                MiplInitErrorCode.FW_ERR_NONE);

            miplInitializeTask.Wait();
        }

        public void MiplTearDown()
        {
            if (_isMiplInited)
                MiplInit.TearDown();
        }

        private MiplContext GetMiplContext(ApplicationIDEnum applicationIDEnum)
        {
            // Any application ID other than CameraMate maps to the Photostery context.
            return applicationIDEnum == ApplicationIDEnum.CameraMate ? MiplContext.CameraMate : MiplContext.Photostery;
        }
    }
}
