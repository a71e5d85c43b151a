using System;
using System.Threading.Tasks;
using Android.Media;
using FennoVan;

namespace DalleLor
{
    public static partial class DeviceHelper
    {
        /// <summary>
        /// Plays one sound file through Android's MediaPlayer and reports Started and Ended to the
        /// handler. Volume is on the alert scale, 0 to Audio.VolumeMax.
        /// </summary>
        public class AudioPlayer : IDisposable
        {
            public delegate void EventHandler(Audio.Events EventId);

            private readonly MediaPlayer Player = new MediaPlayer();
            private readonly EventHandler Handler;
            private TaskCompletionSource<bool> Playing;
            private double _Volume = Audio.VolumeMax;

            public AudioPlayer(string FilePath, EventHandler Handler)
            {
                this.Handler = Handler;
                Player.SetDataSource(FilePath);
                Player.Prepare();
                Player.Completion += (sender, e) =>
                {
                    Playing?.TrySetResult(true);
                    Handler?.Invoke(Audio.Events.Ended);
                };
            }

            public double Volume
            {
                get { return _Volume; }
                set
                {
                    _Volume = value;
                    float Level = (float)(value / Audio.VolumeMax);
                    Player.SetVolume(Level, Level);
                }
            }

            // Milliseconds.
            public int Duration { get { return Player.Duration; } }

            /// <summary>
            /// Returns when the sound has played to its end or has been stopped.
            /// </summary>
            public async Task Play()
            {
                Playing = new TaskCompletionSource<bool>();
                Handler?.Invoke(Audio.Events.Started);
                Player.Start();
                await Playing.Task;
            }

            public void Stop()
            {
                Player.Stop();
                Playing?.TrySetResult(false);
            }

            public void Dispose()
            {
                Stop();
                Player.Release();
            }
        }
    }
}
