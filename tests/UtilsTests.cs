/*
 * Checks how Record fields and fixed-position line slices convert to dates, strings and integers,
 * including the defaults when input can't be read.
 */
using System;
using Ralderex.Agent;
using Ralderex.Agent.DataAccessApi;
using Xunit;
using Record = Ralderex.Agent.DataAccessApi.Record;

namespace Agent.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Builds a one-field record, so any other name looked up on it is missing.
        /// </summary>
        private static Record record(string name, string value)
        {
            return new Record { Fields = new[] { new Field { Name = name, Value = value } } };
        }

        [Fact]
        public void DatesAreDayMonthYearAndAnImpossibleOneGivesNull()
        {
            Assert.Equal(new DateTime(2015, 3, 7), record("dob", "07/03/2015").ToDateTime("dob"));
            Assert.Null(record("dob", "31/02/2015").ToDateTime("dob"));
            Assert.Null(record("dob", "2015").ToDateTime("dob"));
        }

        [Fact]
        public void AMissingFieldGivesTheDefault()
        {
            Assert.Equal("", record("name", "x").ToZ("rcode"));
            Assert.Equal(0, record("name", "x").ToInt("seqnumb"));
        }

        [Fact]
        public void SlicesAreFixedPositionsAndALineTooShortGivesTheDefault()
        {
            // Positions are zero-based and inclusive at both ends: characters 3 to 5 of "AB 123"
            // are "123".
            Assert.Equal(123, Utils.ToInt("AB 123", 3, 5));
            Assert.Equal("12", Utils.ToZ("AB 123", 3, 4));
            // "AB 12" has no index 5, so the default 0 comes back.
            Assert.Equal(0, Utils.ToInt("AB 12", 3, 5));
            Assert.Equal("", Utils.ToZ("AB 12", 3, 5));
        }
    }
}
