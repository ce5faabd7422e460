/*
 * Plain data holder with two integer properties and no logic.
 */
namespace AlmeBex.Models
{
    public class Frontera
    {
        public int Codclie1 { get; set; }
        public int Codclie2 { get; set; }
    }
}
