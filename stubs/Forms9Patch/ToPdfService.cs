// Stand-in for Forms9Patch's ToPdfService (the package is not served): there is no web engine to
// print from, so the text of the WebView's HTML is written into a real PDF file with PdfPig, in
// Debian's DejaVu Sans (fonts-dejavu-core), which has the text's accents and the euro sign.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;
using Xamarin.Forms;

namespace Forms9Patch
{
    public class ToFileResult
    {
        public bool IsError { get; set; }
        /// <summary>The PDF's path, or the error's message when IsError.</summary>
        public string Result { get; set; }
    }

    public static class ToPdfService
    {
        public static bool IsAvailable => true;

        public static Task<ToFileResult> ToPdfAsync(WebView webView, string fileName)
        {
            try
            {
                var html = (webView.Source as HtmlWebViewSource)?.Html ?? "";
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName + ".pdf");
                File.WriteAllBytes(path, Escribir(Lineas(html)));
                return Task.FromResult(new ToFileResult { Result = path });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new ToFileResult { IsError = true, Result = ex.Message });
            }
        }

        /// <summary>The HTML's text, a line for each line break, row or paragraph.</summary>
        static List<string> Lineas(string html)
        {
            var texto = Regex.Replace(html, @"<!DOCTYPE[^>]*>|<img[^>]*>", "", RegexOptions.IgnoreCase);
            texto = Regex.Replace(texto, @"</(tr|p|h\d|table)>|<br\s*/?>|\r?\n", "\n", RegexOptions.IgnoreCase);
            texto = Regex.Replace(texto, @"</td>", " ", RegexOptions.IgnoreCase);
            texto = WebUtility.HtmlDecode(Regex.Replace(texto, "<[^>]*>", ""));
            var lineas = new List<string>();
            foreach (var linea in texto.Split('\n'))
            {
                var limpia = Regex.Replace(linea, @"[ \t]+", " ").Trim();
                for (int i = 0; i < limpia.Length; i += 90)
                    lineas.Add(limpia.Substring(i, Math.Min(90, limpia.Length - i)));
            }
            return lineas;
        }

        static byte[] Escribir(List<string> lineas)
        {
            var builder = new PdfDocumentBuilder();
            var fuente = builder.AddTrueTypeFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"));
            PdfPageBuilder pagina = null;
            double y = 0;
            foreach (var linea in lineas)
            {
                if (pagina == null || y < 40)
                {
                    pagina = builder.AddPage(PageSize.A4);
                    y = 800;
                }
                if (linea.Length > 0)
                    pagina.AddText(linea, 10, new UglyToad.PdfPig.Core.PdfPoint(40, y), fuente);
                y -= 14;
            }
            if (pagina == null)
                builder.AddPage(PageSize.A4);
            return builder.Build();
        }
    }
}
