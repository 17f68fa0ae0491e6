/*
 * Exercises a woven sample driver: Main builds a SampleDriver, a SampleChannel and a
 * SampleSubChannel, calls each attributed method, property accessor and event accessor once, and
 * prints each result. The assembly attributes list SD100 and SD200 as models and SD1000 as a
 * family. Each member's Families argument names entries from either list, so the member
 * restrictions mix model names and family names.
 */
using System;
using System.Collections.Generic;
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
            // Measure(0) takes the count <= 0 branch and prints 0.
            Console.WriteLine("Measure(0) = {0}", driver.Measure(0));
            driver.Reset();
            Console.WriteLine("Reset() done");
            driver.Range = 10;
            Console.WriteLine("Range = {0}", driver.Range);
            Console.WriteLine("SelfTest() = {0}", driver.SelfTest());
            int count = 2;
            double first;
            Console.WriteLine("Fetch(...) = {0}", driver.Fetch(ref count, out first, new[] { 1.5, 2.5 }));
            var channel = new SampleChannel();
            Console.WriteLine("Gain(1.5) = {0}", channel.Gain(1.5));
            Console.WriteLine("Total(1, 2, 3) = {0}", channel.Total(new List<int> { 1, 2, 3 }));
            // An empty handler, added and removed only so that both woven event accessors run.
            EventHandler handler = (sender, e) => { };
            channel.Triggered += handler;
            Console.WriteLine("Triggered added");
            channel.Triggered -= handler;
            Console.WriteLine("Triggered removed");
            new SampleSubChannel().Calibrate();
            Console.WriteLine("Calibrate() done");
        }

        [NimbusMethod(Families = new[] { "SD100" })]
        public double Measure(int count)
        {
            // A count of zero or less returns 0 without dividing by zero.
            if (count <= 0)
            {
                return 0;
            }
            double sum = 0;
            for (int i = 1; i <= count; i++)
            {
                sum += i;
            }
            // Yields the mean of 1..count, which is (count + 1) / 2: for 4 the sum is 10 and the
            // result 2.5.
            return sum / count;
        }

        [NimbusMethod(Families = new[] { "SD1000" })]
        public void Reset()
        {
        }

        /// <summary>
        /// Both the getter and the setter carry this restriction and are both woven, so Main's set
        /// and get of Range each pass through woven code.
        /// </summary>
        [NimbusProperty(Families = new[] { "SD200", "SD1000" })]
        [Collected("range", "volts")]
        public double Range { get; set; }

        /// <summary>
        /// Returns true with no check; this is the only member that sets IgnoreClrDriver.
        /// </summary>
        [NimbusMethod(Families = new[] { "SD100" }, IgnoreClrDriver = true)]
        public bool SelfTest()
        {
            return true;
        }

        [NimbusMethod(Families = new[] { "SD200" })]
        public int Fetch(ref int count, out double first, double[] buffer)
        {
            // An empty buffer throws IndexOutOfRangeException here, before count changes.
            first = buffer[0];
            // count is clamped to the buffer length and returned: Main passes 2 and a two-element
            // buffer, so first becomes 1.5 and Fetch returns 2.
            count = Math.Min(count, buffer.Length);
            return count;
        }

        /// <summary>
        /// Prints the model name passed to it; ModelRestrictionCodeGenerator's summary names it as
        /// the call woven in for each model.
        /// </summary>
        public void ClrGetModelMessageBox(string model)
        {
            Console.WriteLine("  ClrGetModelMessageBox(\"{0}\") reached", model);
        }

        public void ClrGetFamilyMessageBox(string family)
        {
            Console.WriteLine("  ClrGetFamilyMessageBox(\"{0}\") reached", family);
        }
    }

    /// <summary>A channel of the sample instrument: a second driver type, with an event.</summary>
    public class SampleChannel : IObjectNode
    {
        [NimbusMethod(Families = new[] { "SD100", "SD1000" })]
        public double Gain(double value)
        {
            // Doubles the value: Gain(1.5) prints 3.
            return value * 2;
        }

        [NimbusMethod(Families = new[] { "SD200" })]
        public int Total(List<int> values)
        {
            // An empty list totals 0; Main's list 1, 2, 3 gives 6.
            int sum = 0;
            foreach (int value in values)
            {
                sum += value;
            }
            return sum;
        }

#pragma warning disable CS0067 // raised by the instrument, which the sample does not have
        /// <summary>
        /// Nothing in this code raises Triggered; only its adder and remover are exercised.
        /// </summary>
        [NimbusEvent(Families = new[] { "SD200", "SD1000" })]
        public event EventHandler Triggered;
#pragma warning restore CS0067

        public void ClrGetModelMessageBox(string model)
        {
            Console.WriteLine("  ClrGetModelMessageBox(\"{0}\") reached", model);
        }

        public void ClrGetFamilyMessageBox(string family)
        {
            Console.WriteLine("  ClrGetFamilyMessageBox(\"{0}\") reached", family);
        }
    }

    /// <summary>A channel that is a driver type through its base class.</summary>
    public class SampleSubChannel : SampleChannel
    {
        /// <summary>
        /// Restricted to SD100; the string overloads for the woven calls are inherited from
        /// SampleChannel.
        /// </summary>
        [NimbusMethod(Families = new[] { "SD100" })]
        public void Calibrate()
        {
        }
    }
}
