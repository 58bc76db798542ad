/*
 * Describes one bundle entry: beyond BaseProperty's ID and Name, it holds resource path, bundle
 * file name and version (0 when absent), read from XML attributes.
 */
using System;
using System.Xml.Serialization;

    public class BundleProperty : BaseProperty
    {
        [XmlAttribute("ResourcePath")]
        public string _resourcePath;

        [XmlAttribute("BundleFileName")]
        public string _bundleFileName;

        [XmlAttribute("Version")]
        public int _version = 0;

        public string ResourcePath { get { return _resourcePath; } set { _resourcePath = value; } }
        public string BundleFileName { get { return _bundleFileName; } set { _bundleFileName = value; } }
        public int Version { get { return _version; } set { _version = value; } }
    }
