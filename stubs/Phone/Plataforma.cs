// The stand-in phone's platform: what a Xamarin.Forms platform head gives the shared code (platform
// services, device info, system resources, the app's base URL) and its UI thread, one
// SynchronizationContext that runs every continuation and BeginInvokeOnMainThread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlmeBex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The UI thread: a queue that the phone runs; it counts the async void handlers under way.</summary>
    class HiloUI : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> cola = new BlockingCollection<(SendOrPostCallback, object)>();
        int operaciones;
        public Thread Hilo;

        public int Pendientes => Volatile.Read(ref operaciones);

        public override void Post(SendOrPostCallback d, object state) => cola.Add((d, state));

        /// <summary>
        /// The base class runs d on the calling thread. Here a call from another thread is queued
        /// and waits until the UI thread runs it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Hilo)
            {
                d(state);
                return;
            }
            using (var hecho = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { hecho.Set(); } }, state);
                hecho.Wait();
            }
        }

        /// <summary>
        /// The base class ignores these. Here they count the async void handlers under way, which
        /// the phone waits for.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref operaciones);
        public override void OperationCompleted() => Interlocked.Decrement(ref operaciones);
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs one queued piece of work, waiting for one at most espera; false when none came.</summary>
        public bool Ejecutar(TimeSpan espera)
        {
            if (!cola.TryTake(out var trabajo, espera))
                return false;
            trabajo.Item1(trabajo.Item2);
            return true;
        }
    }

    class Servicios : IPlatformServices
    {
        readonly HiloUI hilo;

        public Servicios(HiloUI hilo)
        {
            this.hilo = hilo;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != hilo.Hilo;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => hilo.Post(_ => action(), null);
        public Ticker CreateTicker() => new Reloj();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 16;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Every uri gives an empty stream here, where a platform head downloads it.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine("[Abrir] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer reloj = null;
            reloj = new Timer(_ => hilo.Post(__ => { if (!callback()) reloj.Dispose(); }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every view measures 100 by 20 whatever the constraints, where a platform head measures
        /// its native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(100, 20));
    }

    /// <summary>No animations run on a text screen.</summary>
    class Reloj : Ticker
    {
        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    class Pantalla : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class Recursos : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's files, where the WebView finds what the HTML names.</summary>
    class BaseUrl : IBaseUrl
    {
        public string Get() => "file://" + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/";
    }
}
