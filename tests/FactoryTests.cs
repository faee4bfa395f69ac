/*
 * Checks BaseFactory, which builds objects of a base type from a string key. Shape types are found
 * by class name or by a public static FactoryIdentifier field, and Study types through
 * IFactorable.getFactoryIdentifier. The tests also cover constructor arguments, a default key for
 * unknown keys, errors without one, and keys added through the static addType.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public abstract class Shape { }

    public class Circle : Shape { }

    public class Square : Shape
    {
        public static string FactoryIdentifier = "SQ";

        public Square() { }

        public Square(int side) { Side = side; }

        public int Side;
    }

    public class ShapeFactory : BaseFactory
    {
        /// <summary>
        /// addType with typeof(ShapeFactory) makes its key reachable through this static Instance,
        /// as the last test shows.
        /// </summary>
        public static ShapeFactory Instance = new ShapeFactory(null);

        public ShapeFactory(string defaultId) : base(typeof(Shape), defaultId) { }

        public object Get(string id) { return getObject(id); }

        public object Get(string id, params object[] args) { return getObject(id, args); }
    }

    public abstract class Study : IFactorable
    {
        public abstract string getFactoryIdentifier();
    }

    public class MRStudy : Study
    {
        public override string getFactoryIdentifier() { return "MR"; }
    }

    public class StudyFactory : BaseFactory
    {
        public StudyFactory() : base(typeof(Study)) { }

        public object Get(string id) { return getObject(id); }
    }

    public class FactoryTests
    {
        [Fact]
        public void Factory_FindsTypesByNameFactoryIdentifierAndIFactorable()
        {
            ShapeFactory shapes = new ShapeFactory(null);
            Assert.IsType<Circle>(shapes.Get("Circle"));
            Assert.IsType<Square>(shapes.Get("SQ"));
            // The extra argument selects Square(int), so Side is 4.
            Assert.Equal(4, ((Square)shapes.Get("SQ", 4)).Side);
            Assert.IsType<MRStudy>(new StudyFactory().Get("MR"));
        }

        [Fact]
        public void Factory_UnknownKeyGivesTheDefaultOrThrows()
        {
            // An unknown key falls back to the default key Circle in both overloads.
            Assert.IsType<Circle>(new ShapeFactory("Circle").Get("Triangle"));
            Assert.IsType<Circle>(new ShapeFactory("Circle").Get("Triangle", new object[0]));

            ShapeFactory noDefault = new ShapeFactory(null);
            // Square is not a key, because its FactoryIdentifier SQ takes the class name's place.
            // Without a default, the no-argument Get throws a plain Exception naming the key,
            // while the overload with arguments throws KeyNotFoundException.
            Exception ex = Assert.Throws<Exception>(() => noDefault.Get("Square"));
            Assert.Equal("Key not in factory dictionary: Square", ex.Message);
            Assert.Throws<KeyNotFoundException>(() => noDefault.Get("Square", 4));
        }

        [Fact]
        public void Factory_AddTypeRegistersOnTheStaticInstance()
        {
            BaseFactory.addType(typeof(ShapeFactory), "ROUND", typeof(Circle));
            Assert.IsType<Circle>(ShapeFactory.Instance.Get("ROUND"));
        }
    }
}
