// The stand-in phone's start: runs the app and reads the user's commands from standard input.
using System;

namespace Phone
{
    public static class Program
    {
        public static int Main()
        {
            var telefono = new Telefono(Console.Out);
            try
            {
                telefono.Arrancar();
                string linea;
                while ((linea = Console.ReadLine()) != null && linea.Trim() != "quit")
                    telefono.Orden(linea);
                telefono.Salir();
                return 0;
            }
            catch (Exception ex)
            {
                Console.Out.Flush();
                Console.Error.WriteLine("*** AlmeBex se ha detenido: " + ex);
                return 1;
            }
        }
    }
}
