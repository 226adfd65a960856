/*
 * Configures vector fingerprint processing with a default DmsParametersV2, a flag that lets a
 * vector use its own stored parameters, and a DoComplete flag. Clone deep-copies the default
 * parameters through their own Clone. Equality and hashing consider only the default parameters
 * and the flag.
 */
using System;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    [Serializable]
    public class VectorFingerprintConfiguration : ICloneable, IEquatable<VectorFingerprintConfiguration>
    {
        private DmsParametersV2 _defaultParam = null;
        private bool _useParameterFromFingerprintIfAvailable = false; // if set to true a vector fingerprint use its own 
                                                                      // parameters stored in the vector for processing
        private bool _doComplete;

        public DmsParametersV2  DefaultParam 
        {
            get { return _defaultParam; }
            set { _defaultParam = value; }
        }

        public bool UseParameterFromFingerprintIfAvailable
        {
            get { return _useParameterFromFingerprintIfAvailable; }
            set { _useParameterFromFingerprintIfAvailable = value; }
        }

        public bool DoComplete
        {
            get { return _doComplete; }
            set { _doComplete = value; }
        }

        #region Region ICloneable Member

        public void WriteDataTo(VectorFingerprintConfiguration target)
        {
            
            // The parameters are cloned, so later edits to the source's parameters do not reach
            // the copy.
            if (null != _defaultParam) target._defaultParam = (DmsParametersV2)_defaultParam.Clone();
            else target._defaultParam = null;
            target._useParameterFromFingerprintIfAvailable = _useParameterFromFingerprintIfAvailable;
        }

        public object Clone()
        {
            var target = new VectorFingerprintConfiguration();
            WriteDataTo(target);
            return target;
        }

        #endregion
        
        

        #region Equatables
        public bool Equals(VectorFingerprintConfiguration other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The parameters are compared with ==, so the result depends on how DmsParametersV2
            // defines that operator. DoComplete plays no part here.
            return _defaultParam == other._defaultParam && other._useParameterFromFingerprintIfAvailable.Equals(_useParameterFromFingerprintIfAvailable);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != typeof(VectorFingerprintConfiguration)) return false;
            return Equals((VectorFingerprintConfiguration)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // For null parameters with the flag true, the hash is 0 * 397 ^ 1 = 1. The
                // multiply by 397 spreads the parameter hash before the flag is XORed in.
                return ((_defaultParam != null ? _defaultParam.GetHashCode() : 0) * 397) ^ _useParameterFromFingerprintIfAvailable.GetHashCode();
            }
        }

        public static bool operator ==(VectorFingerprintConfiguration left, VectorFingerprintConfiguration right)
        {
            // Exactly one null operand gives false. Two nulls fall through to the next check and
            // give true.
            if ((ReferenceEquals(left, null) && !ReferenceEquals(right, null)) || (!ReferenceEquals(left, null) && ReferenceEquals(right, null))) return false;
            if (ReferenceEquals(right, left)) return true;
            return left.Equals(right);
        }

        public static bool operator !=(VectorFingerprintConfiguration left, VectorFingerprintConfiguration right)
        {
            if ((ReferenceEquals(left, null) && !ReferenceEquals(right, null)) || (!ReferenceEquals(left, null) && ReferenceEquals(right, null))) return true;
            if (ReferenceEquals(right, left)) return false;
            return !left.Equals(right);
        }
        #endregion
    }
}
