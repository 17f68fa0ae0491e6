using System;
using ZennoVex.Nimbus.Driver;

[assembly: Models("SD100", "SD200")]
[assembly: Families("SD1000")]

namespace ZennoVex.SampleDriver
{
    /// <summary>
    /// A driver object of the sample instrument. Its members restricted to models or families are
    /// woven to call ClrGetModelMessageBox or ClrGetFamilyMessageBox before they return; Main calls
    /// each member once.
    /// </summary>
    public class SampleDriver : IObjectNode
    {
        public static void Main()
        {
            var driver = new SampleDriver();
            Console.WriteLine("Measure(4) = {0}", driver.Measure(4));
            Console.WriteLine("Measure(0) = {0}", driver.Measure(0));
            driver.Reset();
            Console.WriteLine("Reset() done");
            driver.Range = 10;
            Console.WriteLine("Range = {0}", driver.Range);
            Console.WriteLine("SelfTest() = {0}", driver.SelfTest());
            int count = 2;
            double first;
            Console.WriteLine("Fetch(...) = {0}", driver.Fetch(ref count, out first, new[] { 1.5, 2.5 }));
        }

        [NimbusMethod(Families = new[] { "SD100" })]
        public double Measure(int count)
        {
            if (count <= 0)
            {
                return 0;
            }
            double sum = 0;
            for (int i = 1; i <= count; i++)
            {
                sum += i;
            }
            return sum / count;
        }

        [NimbusMethod(Families = new[] { "SD1000" })]
        public void Reset()
        {
        }

        [NimbusProperty(Families = new[] { "SD200", "SD1000" })]
        [Collected("range", "volts")]
        public double Range { get; set; }

        [NimbusMethod(Families = new[] { "SD100" }, IgnoreClrDriver = true)]
        public bool SelfTest()
        {
            return true;
        }

        [NimbusMethod(Families = new[] { "SD200" })]
        public int Fetch(ref int count, out double first, double[] buffer)
        {
            first = buffer[0];
            count = Math.Min(count, buffer.Length);
            return count;
        }

        public void ClrGetModelMessageBox(string model)
        {
            Console.WriteLine("  ClrGetModelMessageBox(\"{0}\") reached", model);
        }

        public void ClrGetFamilyMessageBox(string family)
        {
            Console.WriteLine("  ClrGetFamilyMessageBox(\"{0}\") reached", family);
        }
    }
}
