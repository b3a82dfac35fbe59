/*
 * Checks that AppInitializerModel starts the global MiplInit engine in the context that matches
 * the application ID, and stops it on teardown. It also checks that a second model, whose init
 * runs while the engine is already running, leaves that engine and its context alone when it is
 * torn down.
 */
using Common.Infrastructure.Enums;
using MiplWrapper;
using Sydalin.DAM.AppBase.Models;
using Xunit;

namespace Sydalin.DAM.AppBase.Tests
{
    public class AppInitializerModelTests : AppTestBase
    {
        [Theory]
        [InlineData(ApplicationIDEnum.CameraMate, MiplContext.CameraMate)]
        [InlineData(ApplicationIDEnum.Photostery, MiplContext.Photostery)]
        public void EngineRunsWithTheAppsContextUntilTearDown(ApplicationIDEnum applicationID, MiplContext context)
        {
            var model = new AppInitializerModel();

            // The assertions read the static MiplInit state, not the model, because the engine is
            // process-wide.
            model.InitMipl(PathsProvider, applicationID);

            Assert.True(MiplInit.IsInitialized);
            Assert.Equal(context, MiplInit.Context);
            model.MiplTearDown();
            Assert.False(MiplInit.IsInitialized);
        }

        [Fact]
        public void FailedInitDoesNotTearDownTheEngine()
        {
            var running = new AppInitializerModel();
            running.InitMipl(PathsProvider, ApplicationIDEnum.CameraMate);
            var failed = new AppInitializerModel();

            // The engine is already running in the CameraMate context, so this second init, for a
            // different app, is the one expected to fail.
            failed.InitMipl(PathsProvider, ApplicationIDEnum.Photostery);
            failed.MiplTearDown();

            // The running state and the first model's context must both survive the second model's
            // teardown.
            Assert.True(MiplInit.IsInitialized);
            Assert.Equal(MiplContext.CameraMate, MiplInit.Context);
        }
    }
}
