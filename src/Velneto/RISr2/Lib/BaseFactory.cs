/*
 * Maps string identifiers to concrete types and builds instances of them by reflection. The
 * constructor scans the assembly of a base type and registers each non-abstract match under an
 * identifier taken from IFactorable, from a static FactoryIdentifier field, or from the type name.
 * Derived factories call getObject to create an object by identifier, and can fall back to a
 * default identifier. The static addType finds factory instances held in static fields of a
 * factory type and registers an extra type on each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Velneto.RISr2.Lib
{
    public class BaseFactory
    {

        private System.Collections.Generic.Dictionary<string, Type> mObjects;
        protected object getObject(string aObjectID)
        {
            object result = null;

            // A registered identifier that maps to null gives null. An unknown identifier gives an
            // instance of the default type if a default was set, and throws if none was. The
            // default identifier must itself be registered, or the indexer throws
            // KeyNotFoundException.
            if (mObjects.ContainsKey(aObjectID))
            {
                Type objType = mObjects[aObjectID];
                if (objType != null)
                {
                    result = Activator.CreateInstance(objType);
                }
            }
            else if (mDefaultObjectTypeID != null)
            {
                Type objType = mObjects[mDefaultObjectTypeID];
                if (objType != null)
                {
                    result = Activator.CreateInstance(objType);
                }
            }
            else
            {
                throw new System.Exception("Key not in factory dictionary: " + aObjectID);
            }

            return result;
        }

        protected List<string> GetObjectsIds() => mObjects.Select(kvp => kvp.Key).ToList();

        protected object getObject(string aObjectID, params object[] args)
        {
            object result = null;
            Type objType;

            // The lookup matches the parameterless overload, except that with no default an
            // unknown identifier throws KeyNotFoundException from the indexer. args pick the
            // constructor whose parameters fit them.
            if (mDefaultObjectTypeID == null || mObjects.ContainsKey(aObjectID))
            {
                objType = mObjects[aObjectID];
            }
            else
            {
                objType = mObjects[mDefaultObjectTypeID];
            }

            if (objType != null)
            {
                result = Activator.CreateInstance(objType, args);
            }

            return result;

        }

        public static void addType(Type aFactoryType, string aID, Type aObjectType)
        {
            // Only static fields whose type is exactly aFactoryType count as that factory's
            // instances, and null fields are skipped.
            FieldInfo[] fields = aFactoryType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo fi in fields)
            {
                if (fi.FieldType == aFactoryType)
                {
                    BaseFactory factory = (BaseFactory)fi.GetValue(null);
                    if (factory != null)
                    {
                        factory.addObjectType(aID, aObjectType);
                    }
                }
            }
        }

        protected void addObjectType(string aID, Type aObjectType)
        {
            // An existing identifier is overwritten, so the most recent registration for that
            // identifier is the one that wins.
            if (!mObjects.ContainsKey(aID))
            {
                mObjects.Add(aID, aObjectType);
            }
            else
            {
                mObjects[aID] = aObjectType;
            }
        }

        protected BaseFactory(Type aBaseType) : this(aBaseType, null) { }

        private Type mBaseType = null;
        private string mDefaultObjectTypeID = null;

        protected BaseFactory(Type aBaseType, string aDefaultObject)
        {
            mBaseType = aBaseType;
            mDefaultObjectTypeID = aDefaultObject;
            mObjects = new Dictionary<string, Type>();
            foreach (Type aType in Assembly.GetAssembly(aBaseType).GetTypes())
            {
                // The base type itself matches, as do its subclasses and any type implementing an
                // interface whose full name equals the base type's name. Abstract types are never
                // registered.
                if ((aType.IsSubclassOf(mBaseType) || aType == mBaseType || aType.GetInterface(mBaseType.ToString()) != null) && aType.IsAbstract == false)
                {
                    string factoryIdentifier = "";

                    // The check is made on the base type and not on aType. When the base
                    // implements IFactorable, each match is created with its parameterless
                    // constructor only to read its identifier.
                    if (aBaseType.GetInterface("IFactorable") != null)
                    {
                        IFactorable factInstance = (IFactorable)Activator.CreateInstance(aType);
                        factoryIdentifier = factInstance.getFactoryIdentifier();
                    }
                    else
                    {
                        // Otherwise a static FactoryIdentifier field, public or private, supplies
                        // the key, and the simple type name is used if there is no such field.
                        FieldInfo fi = aType.GetField("FactoryIdentifier", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                        if (fi != null)
                        {
                            factoryIdentifier = fi.GetValue(null).ToString();
                        }
                        else
                        {
                            factoryIdentifier = aType.Name;
                        }
                    }


                    // Two types with the same identifier do not throw; the one enumerated last
                    // replaces the other. An empty or null identifier stops construction with an
                    // exception.
                    if (factoryIdentifier != null && factoryIdentifier != "")
                    {
                        addObjectType(factoryIdentifier, aType);
                    }
                    else
                    {
                        throw new Exception("Could not determine factory identifier for type: " + aType.Name);
                    }
                }
            }
        }

        /// <summary>
        /// This shared log4net logger is looked up once by name, when the class is first
        /// initialised.
        /// </summary>
        public static readonly log4net.ILog logParallelAction = Velneto.RISr2.Lib.LogWriter.LogManager.GetCachedLogger("Parallel");
    }
}
