/*
 * Holds three public, mutable static doubles that any code can read or reassign.
 */
namespace Busbar_2025.Commands
{
    public class BusbarDirectionAreas
    {
        public static double NeutralAreaNormal = 0.000845282515275903;
        public static double NeutralAreaBlend = 0.000717594027780672;
        public static double Electrical_Direction = 0.001217206821997;
    }
}
