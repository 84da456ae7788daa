/*
 * Converts between raw byte readings and physical values: voltage at 0.1185 per count, current at
 * 0.0111, temperature one to one, and V2 voltage and current at 0.1.
 */
namespace EvneVia
{
    public class Formula
    {
        public static double DataToVoltage(byte data)
        {
            return (data * 0.1185);
        }

        public static byte VoltageToData(double data)
        {
            // The quotient is reduced modulo 256 and truncated by the cast. For example, 12.0 V
            // gives 101.27, which is stored as 101 and reads back as 11.97 V.
            return ((byte)(data / 0.1185 % 256));
        }

        public static double DataToAmp(byte data)
        {
            return (data * 0.0111);
        }

        public static byte AmpToData(double data)
        {
            return ((byte)(data / 0.0111 % 256));
        }

        public static double DataToTemperature(byte data)
        {
            return (data);
        }

        public static byte TemperatureToData(double data)
        {
            return ((byte)(data % 256));
        }

        public static double DataToVoltageV2(byte data)
        {
            return (data * 0.1);
        }

        public static double DataToAmpV2(byte data)
        {
            return (data * 0.1);
        }

    }
}
