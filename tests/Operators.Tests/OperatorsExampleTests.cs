using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChartingAPI;
using NUnit.Framework;
using QUAREVIA.Operators;

namespace Operators.Tests
{
    /// <summary>
    /// The operators SDK as a chart runs a study: the operator class is found by its attribute,
    /// initialized with its parameters, and fed bar by bar through ChartingAPI's state.
    /// </summary>
    [TestFixture]
    public class OperatorsExampleTests
    {
        [Test]
        public void RankCorrelationIndexOfRisingPricesIsHundred()
        {
            Type type = Assembly.Load("studydotnet").GetTypes()
                .Single(t => t.GetCustomAttribute<QUAREVIAOperatorAttribute>() != null);
            var attribute = type.GetCustomAttribute<QUAREVIAOperatorAttribute>();
            Assert.AreEqual("RciOp(@, period)", attribute.Expression);

            var op = (IOperator)Activator.CreateInstance(type);
            int steps = op.Initialize(new Dictionary<string, string> { { "period", "10" } }, null);
            var state = new OperatorState(1, steps, attribute.FillInvalids);

            var outputs = new double[1];
            var results = new List<double>();
            for (int bar = 0; bar < 15; bar++)
            {
                // A sharp fall at bar 12 breaks the rise.
                double price = bar == 12 ? 50 : 100 + bar;
                if (!state.AddInput(new[] { price }))
                    continue;
                op.Calculate(state.Inputs, outputs, ref state.UserData, new List<object>());
                results.Add(outputs[0]);
            }

            Assert.AreEqual(6, results.Count, "results start once the window holds the period");
            Assert.AreEqual(100, results[0], 1e-9);
            Assert.Less(results[3], 100, "a fall lowers the index");
        }
    }
}
