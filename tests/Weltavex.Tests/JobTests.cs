using UnityEngine;
using Xunit;

namespace Weltavex.Tests
{
    public class JobTests
    {
        [Fact]
        public void NormalRound() => Isolated.Run<JobTests>(nameof(NormalRoundScene));

        public static void NormalRoundScene()
        {
            var play = Play.Started();
            play.Do("click Start");
            for (int i = 0; i < 12; i++) { play.Fly(10); play.Do("screen"); }
            Assert.Fail(play.Out.ToString());
        }
    }
}
