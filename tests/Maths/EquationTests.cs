/*
 * Checks the formula parser and the text helpers behind the trajectory equations. Each formula is
 * turned into an equation object once, then evaluated at a GameTime whose total game time is the
 * value of t in milliseconds. The cases cover precedence, associativity, unary signs, functions,
 * text the parser must refuse, polynomial coefficients, and the cleaning that equivalence checks
 * rely on.
 */
using System;
using Microsoft.Xna.Framework;
using SteelMaths;
using Xunit;

namespace SteelLife.Tests.Maths
{
    public class EquationTests
    {
        // Equations read the total game time in milliseconds.
        static GameTime At(double ms)
        {
            // In XNA's order (total real, elapsed real, total game, elapsed game), only the third
            // argument is set, so every other clock reads zero.
            return new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(ms), TimeSpan.Zero);
        }

        [Fact]
        public void GeneralEquationEvaluatesAFormulaOfTime()
        {
            // With t = 3 ms, 2*3 + 1 gives 7. The last argument compares to four decimal places.
            Assert.Equal(7.0, new GeneralEquation("2*t + 1").ComputePos(At(3)), 4);
        }

        /// <summary>
        /// All cases run at t = 3. Subtraction and division group to the left (8-2-1 = 5, 8/2/2 =
        /// 2) and ^ to the right (2^(3^2) = 512). A leading minus binds looser than ^ (-t^2 = -9),
        /// so 2*-t+1 = -6+1 = -5 and +t - -t = 3+3 = 6. In the last case sin(0) + 1*2 - 0 gives 2.
        /// </summary>
        [Theory]
        [InlineData("8-2-1", 5.0)]
        [InlineData("8/2/2", 2.0)]
        [InlineData("2^3^2", 512.0)]
        [InlineData("1+2*3^2", 19.0)]
        [InlineData("(1+2)*3", 9.0)]
        [InlineData("-2+3", 1.0)]
        [InlineData("-t^2", -9.0)]
        [InlineData("2*-t+1", -5.0)]
        [InlineData("+t - -t", 6.0)]
        [InlineData("sin(t-3)+cos(0)*2-tan(0)", 2.0)]
        public void GeneralEquationFollowsPrecedenceAndAssociativity(string formula, double expected)
        {
            Assert.Equal(expected, new GeneralEquation(formula).ComputePos(At(3)), 4);
        }

        [Theory]
        [InlineData("t)")]
        [InlineData("1..2")]
        [InlineData("")]
        [InlineData("(t")]
        [InlineData("t+")]
        public void GeneralEquationRejectsTextItCannotParse(string formula)
        {
            // xUnit's Assert.Throws<T> matches the exact type, so the constructor must throw a
            // plain Exception and not a subclass.
            Assert.Throws<Exception>(() => new GeneralEquation(formula));
        }

        /// <summary>
        /// The coefficients are indexed by power: 1 + 2*1002 + 3*1002^2 = 1 + 2004 + 3012012 =
        /// 3014017, checked with no decimal places.
        /// </summary>
        [Fact]
        public void PolynomialEquationSumsPowersOfTotalMilliseconds()
        {
            // 1 + 2t + 3t^2 at t = 1002 ms
            Assert.Equal(3014017.0, new PolynomialEquation(new float[] { 1, 2, 3 }).ComputePos(At(1002)), 0);
        }

        /// <summary>
        /// Runs of spaces and tabs shrink to one space and both ends are trimmed. A sign that
        /// follows an operator, an opening parenthesis or nothing gets a leading u, while a binary
        /// sign keeps its surrounding spaces.
        /// </summary>
        [Theory]
        [InlineData("  2 *\t -t  ", "2 * u-t")]
        [InlineData("-(+t)", "u-(u+t)")]
        public void CleanEquationCollapsesSpacesAndMarksUnarySigns(string raw, string cleaned)
        {
            Assert.Equal(cleaned, Equation.CleanEquation(raw));
        }

        /// <summary>
        /// Equivalence is checked only after cleaning, so spacing is ignored but reordered operands
        /// such as t+1 and 1+t do not match.
        /// </summary>
        [Theory]
        [InlineData("1 +  t", "1 + t", true)]
        [InlineData("t+1", "1+t", false)]
        public void AreEquivalentComparesCleanedText(string e1, string e2, bool equivalent)
        {
            Assert.Equal(equivalent, Equation.AreEquivalent(e1, e2));
        }
    }
}
