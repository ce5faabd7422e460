// The stand-in phone: starts the app on the stand-in platform, gives the pages Appearing and
// Disappearing as they come to the front or leave it, holds the open alerts and action sheets
// until the user answers, runs the user's commands and prints the page in front on a text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlmeBex;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Telefono
    {
        readonly TextWriter salida;
        readonly HiloUI hilo = new HiloUI();
        readonly List<object> dialogos = new List<object>();
        readonly HashSet<NavigationPage> navegaciones = new HashSet<NavigationPage>();
        Application app;
        Page frente;

        public Telefono(TextWriter salida)
        {
            this.salida = salida;
        }

        public void Arrancar()
        {
            hilo.Hilo = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(hilo);
            Device.PlatformServices = new Servicios(hilo);
            Device.Info = new Pantalla();
            DependencyService.Register<ISystemResourcesProvider, Recursos>();
            DependencyService.Register<IBaseUrl, BaseUrl>();
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            // The task awaited by DisplayAlert or DisplayActionSheet stays unfinished until
            // Responder sets its result.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => dialogos.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => dialogos.Add(a));
            app = new App();
            app.SendStart();
            EsperarInactiva();
            Imprimir();
        }

        /// <summary>The app goes to the background for good.</summary>
        public void Salir()
        {
            app.SendSleep();
            EsperarInactiva();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        /// <summary>Runs one command, waits until the app is idle and prints the screen, which it returns.</summary>
        public string Orden(string linea)
        {
            linea = linea.Trim();
            if (linea.Length == 0)
                return "";
            salida.WriteLine("> " + linea);
            var partes = linea.Split(new[] { ' ' }, 2);
            string resto = partes.Length > 1 ? partes[1] : "";
            string nombre = resto.Split(' ')[0];
            string valor = resto.Length > nombre.Length ? resto.Substring(nombre.Length + 1) : "";
            string aviso = null;
            switch (partes[0])
            {
                case "tap": aviso = Tocar(resto); break;
                // The whole text is set in one step, so TextChanged fires at most once, not once
                // per key as on a phone keyboard.
                case "type": aviso = Con<InputView>(nombre, v => v.Text = valor); break;
                case "enter":
                    aviso = Con<InputView>(nombre, v =>
                    {
                        if (v is Entry e) e.SendCompleted();
                        else if (v is SearchBar s) s.OnSearchButtonPressed();
                    });
                    break;
                case "pick": aviso = Elegir(nombre, valor); break;
                case "toggle": aviso = Con<Switch>(nombre, s => s.IsToggled = !s.IsToggled); break;
                case "date":
                    aviso = DateTime.TryParseExact(valor, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var fecha)
                        ? Con<DatePicker>(nombre, d => d.Date = fecha) : "La fecha se escribe yyyy-mm-dd";
                    break;
                case "draw":
                    var puntos = valor.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(','))
                        .Select(xy => xy.Length == 2 && double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                            && double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) ? new Point(x, y) : (Point?)null).ToList();
                    aviso = puntos.Count > 0 && puntos.All(p => p != null) ? Con<SignaturePadView>(nombre, f => f.AddStroke(puntos.Select(p => p.Value))) : "Los puntos se escriben x,y x,y ...";
                    break;
                case "answer": aviso = Responder(resto); break;
                case "back": Atras(); break;
                case "sleep":
                    app.SendSleep();
                    EsperarInactiva();
                    app.SendResume();
                    break;
                default: aviso = "Orden desconocida: " + partes[0]; break;
            }
            EsperarInactiva();
            if (aviso != null)
                salida.WriteLine("! " + aviso);
            return Imprimir();
        }

        string Tocar(string texto)
        {
            if (dialogos.Count > 0)
                return "Hay un aviso abierto";
            var hoja = frente;
            var nombres = Nombres(hoja);
            foreach (var item in hoja.ToolbarItems)
                if (item.Text?.Trim() == texto || nombres.TryGetValue(item, out var n) && n == texto)
                {
                    if (!item.IsEnabled)
                        return texto + " está desactivado";
                    ((IMenuItemController)item).Activate();
                    return null;
                }
            var boton = Vistas(hoja).OfType<Button>().FirstOrDefault(b => b.Text?.Trim() == texto || nombres.TryGetValue(b, out var n) && n == texto);
            if (boton != null)
            {
                if (!boton.IsEnabled)
                    return texto + " está desactivado";
                // Only Clicked and the Command run; a finger on a phone also gives Pressed and
                // Released.
                boton.SendClicked();
                return null;
            }
            var pestanas = Pestanas();
            var pestana = pestanas?.Children.FirstOrDefault(p => p.Title == texto);
            if (pestana != null)
            {
                pestanas.CurrentPage = pestana;
                return null;
            }
            return "No hay " + texto + " en pantalla";
        }

        string Elegir(string nombre, string valor)
        {
            if (!int.TryParse(valor, out int n))
                return "Falta el número de fila";
            var vista = Buscar(nombre);
            if (vista is ListView lista)
            {
                var filas = (lista.ItemsSource ?? new object[0]).Cast<object>().ToList();
                if (n < 1 || n > filas.Count)
                    return "No hay fila " + n;
                // Setting SelectedItem raises ItemSelected when the row changes, but not
                // ItemTapped, which a tap on a phone also gives.
                lista.SelectedItem = filas[n - 1];
                return null;
            }
            return Con<Picker>(nombre, p => p.SelectedIndex = n - 1);
        }

        string Responder(string boton)
        {
            if (dialogos.Count == 0)
                return "No hay ningún aviso abierto";
            var dialogo = dialogos[0];
            if (dialogo is AlertArguments alerta)
            {
                if (boton != alerta.Accept?.Trim() && boton != alerta.Cancel?.Trim())
                    return "El aviso no tiene el botón " + boton;
                dialogos.RemoveAt(0);
                alerta.SetResult(boton == alerta.Accept?.Trim());
            }
            else
            {
                var hoja = (ActionSheetArguments)dialogo;
                if (boton != hoja.Cancel && boton != hoja.Destruction && !hoja.Buttons.Contains(boton))
                    return "El menú no tiene el botón " + boton;
                dialogos.RemoveAt(0);
                hoja.SetResult(boton);
            }
            return null;
        }

        /// <summary>
        /// Unlike Android's back button, this never calls SendBackButtonPressed, so a page's
        /// OnBackButtonPressed override never runs. An open alert or menu is answered with its
        /// Cancel text; otherwise the top navigation page or modal is popped.
        /// </summary>
        void Atras()
        {
            if (dialogos.Count > 0)
            {
                Responder(dialogos[0] is AlertArguments a ? a.Cancel : ((ActionSheetArguments)dialogos[0]).Cancel);
                return;
            }
            var modales = app.MainPage.Navigation.ModalStack;
            var raiz = modales.Count > 0 ? modales[modales.Count - 1] : app.MainPage;
            var navegacion = Hoja(raiz).Parent as NavigationPage;
            if (navegacion != null && navegacion.Navigation.NavigationStack.Count > 1)
                navegacion.PopAsync();
            else if (modales.Count > 0)
                app.MainPage.Navigation.PopModalAsync();
        }

        string Con<T>(string nombre, Action<T> accion) where T : class
        {
            var vista = Buscar(nombre) as T;
            if (vista == null)
                return "No hay " + nombre + " en pantalla";
            accion(vista);
            return null;
        }

        /// <summary>A visible view of the page in front by its x:Name.</summary>
        Element Buscar(string nombre)
        {
            var nombres = Nombres(frente);
            return Vistas(frente).FirstOrDefault(v => nombres.TryGetValue(v, out var n) && n == nombre);
        }

        TabbedPage Pestanas()
        {
            return app.MainPage.Navigation.ModalStack.Count == 0 ? app.MainPage as TabbedPage : null;
        }

        static Page Hoja(Page pagina)
        {
            while (true)
            {
                if (pagina is NavigationPage navegacion && navegacion.CurrentPage != null)
                    pagina = navegacion.CurrentPage;
                else if (pagina is TabbedPage pestanas && pestanas.CurrentPage != null)
                    pagina = pestanas.CurrentPage;
                else
                    return pagina;
            }
        }

        static readonly PropertyInfo plataforma = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        /// <summary>Gives Appearing to the page that came to the front and Disappearing to the one it covers.</summary>
        void RevisarFrente()
        {
            var modales = app.MainPage.Navigation.ModalStack;
            var nueva = Hoja(modales.Count > 0 ? modales[modales.Count - 1] : app.MainPage);
            if (nueva == frente)
                return;
            for (Element e = nueva; e != null; e = e.Parent)
            {
                // On a phone a renderer sets IsPlatformEnabled. With no renderers, the page and
                // each of its parents are marked here instead.
                if (e is VisualElement v && !(bool)plataforma.GetValue(v))
                    plataforma.SetValue(v, true);
                if (e is NavigationPage n && navegaciones.Add(n))
                {
                    ((INavigationPageController)n).PushRequested += (s, a) => a.Task = Animacion();
                    ((INavigationPageController)n).PopRequested += (s, a) => a.Task = Animacion();
                }
            }
            var anterior = frente;
            frente = nueva;
            anterior?.SendDisappearing();
            nueva.SendAppearing();
        }

        /// <summary>A push or pop ends as on the phone, once the code that asked for it has run.</summary>
        Task<bool> Animacion()
        {
            var fin = new TaskCompletionSource<bool>();
            hilo.Post(_ => fin.SetResult(true), null);
            return fin.Task;
        }

        /// <summary>Runs the UI thread until the app is idle: nothing queued and no handler under way, or one waiting for an answer.</summary>
        void EsperarInactiva()
        {
            var limite = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                while (hilo.Ejecutar(TimeSpan.Zero))
                {
                }
                RevisarFrente();
                bool ocupada = hilo.Pendientes > 0 && dialogos.Count == 0 && DateTime.UtcNow < limite;
                if (hilo.Ejecutar(TimeSpan.FromMilliseconds(ocupada ? 500 : 100)))
                    continue;
                if (!ocupada)
                    return;
            }
        }

        public string Imprimir()
        {
            var sb = new StringBuilder();
            var hoja = frente;
            sb.AppendLine("==== " + (hoja.Title ?? (hoja.Parent as Page)?.Title ?? hoja.GetType().Name) + " ====");
            if (hoja.ToolbarItems.Count > 0)
                sb.AppendLine("Menú: " + string.Join("  ", hoja.ToolbarItems.Where(t => !string.IsNullOrEmpty(t.Text)).Select(t => "[" + t.Text + (t.IsEnabled ? "" : " (desactivado)") + "]")));
            var pestanas = Pestanas();
            if (pestanas != null && Hoja(pestanas) == hoja)
                sb.AppendLine("Pestañas: " + string.Join("  ", pestanas.Children.Select(p => p == pestanas.CurrentPage ? "<" + p.Title + ">" : p.Title)));
            Escribir(hoja, sb, Nombres(hoja));
            foreach (var dialogo in dialogos)
            {
                if (dialogo is AlertArguments a)
                    sb.AppendLine("** Aviso: " + a.Title + ": " + a.Message + " " + string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
                else if (dialogo is ActionSheetArguments h)
                    sb.AppendLine("** Menú: " + h.Title + " " + string.Join(" ", new[] { h.Cancel, h.Destruction }.Concat(h.Buttons).Where(b => b != null).Select(b => "[" + b + "]")));
            }
            var texto = sb.ToString();
            salida.Write(texto);
            salida.Flush();
            return texto;
        }

        void Escribir(Element elemento, StringBuilder sb, Dictionary<object, string> nombres)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;
            nombres.TryGetValue(elemento, out var nombre);
            switch (elemento)
            {
                case Label l:
                    if (!string.IsNullOrEmpty(l.Text))
                        sb.AppendLine(l.Text);
                    return;
                case Entry e:
                    sb.AppendLine(nombre + ": [" + (e.IsPassword && e.Text != null ? new string('*', e.Text.Length) : e.Text) + "]");
                    return;
                case SearchBar s:
                    sb.AppendLine(nombre + ": [" + s.Text + "] (buscar)");
                    return;
                case Button b:
                    sb.AppendLine("(" + b.Text + ")" + (b.IsEnabled ? "" : " desactivado"));
                    return;
                case Switch w:
                    sb.AppendLine(nombre + ": " + (w.IsToggled ? "[sí]" : "[no]"));
                    return;
                case DatePicker d:
                    sb.AppendLine(nombre + ": " + d.Date.ToString("yyyy-MM-dd"));
                    return;
                case Picker p:
                    sb.AppendLine(nombre + " (" + p.Title + "): " + string.Join("  ", p.Items.Select((t, i) => (i == p.SelectedIndex ? "*" : "") + (i + 1) + ". " + t)));
                    return;
                case Image i:
                    sb.AppendLine("Imagen: " + Fuente(i.Source));
                    return;
                case SignaturePadView f:
                    sb.AppendLine(nombre + ": firma de " + f.CaptionText + " / " + f.PromptText);
                    return;
                case ListView lista:
                    Filas(lista, nombre, sb);
                    return;
                case StackLayout fila when fila.Orientation == StackOrientation.Horizontal:
                    var partes = new StringBuilder();
                    foreach (var hijo in fila.Children)
                        Escribir(hijo, partes, nombres);
                    var linea = string.Join("  ", partes.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
                    if (linea.Length > 0)
                        sb.AppendLine(linea);
                    return;
            }
            foreach (var hijo in ((IElementController)elemento).LogicalChildren)
                Escribir(hijo, sb, nombres);
        }

        void Filas(ListView lista, string nombre, StringBuilder sb)
        {
            var filas = (lista.ItemsSource ?? new object[0]).Cast<object>().ToList();
            sb.AppendLine(nombre + ": " + (filas.Count == 0 ? "(vacía)" : filas.Count + " filas"));
            for (int i = 0; i < filas.Count; i++)
            {
                var plantilla = lista.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(filas[i], lista) : lista.ItemTemplate;
                string texto;
                if (plantilla == null)
                    texto = Convert.ToString(filas[i]);
                else
                {
                    var celda = (Cell)plantilla.CreateContent();
                    celda.BindingContext = filas[i];
                    var partes = new StringBuilder();
                    if (celda is ViewCell vc)
                        Escribir(vc.View, partes, new Dictionary<object, string>());
                    else if (celda is TextCell tc)
                        partes.AppendLine(tc.Text).AppendLine(tc.Detail);
                    texto = string.Join(" | ", partes.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
                }
                sb.AppendLine("  " + (i + 1) + ". " + texto);
            }
        }

        static string Fuente(ImageSource fuente)
        {
            switch (fuente)
            {
                case FileImageSource f: return f.File;
                case UriImageSource u: return u.Uri?.ToString();
                case null: return "(ninguna)";
                default: return "(foto)";
            }
        }

        /// <summary>The visible views of a page, in order.</summary>
        static IEnumerable<Element> Vistas(Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return elemento;
            if (elemento is ListView)
                yield break;
            foreach (var hijo in ((IElementController)elemento).LogicalChildren)
                foreach (var v in Vistas(hijo))
                    yield return v;
        }

        /// <summary>Each named view of the page by its x:Name: the fields that InitializeComponent fills.</summary>
        static Dictionary<object, string> Nombres(Page pagina)
        {
            var nombres = new Dictionary<object, string>();
            foreach (var campo in pagina.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (campo.GetValue(pagina) is Element e && !nombres.ContainsKey(e))
                    nombres[e] = campo.Name;
            return nombres;
        }
    }
}
