/*
 * Models one neuron: Berechne stores the input, applies the selected activation and copies the
 * activation to Output, which it returns. The logistic sigmoid is used by default and for any
 * unlisted value, and lineare passes the input through unchanged.
 */
using System;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    [Serializable]
    public class Neuron
    {
        public enum AktivierungsFunktion { lineare, sigmoide }
        public string Name;
        public double Input;
        public double Aktivierung;
        public double Output;
        public Neuron.AktivierungsFunktion aktivF;

        public Neuron()
        {
            this.Name = "";
            this.Input = 0.0;
            this.Aktivierung = 0.0;
            this.Output = 0.0;
            this.aktivF = Neuron.AktivierungsFunktion.sigmoide;
        }

        public Neuron(string name)
        {
            this.Name = name;
            this.Input = 0.0;
            this.Aktivierung = 0.0;
            this.Output = 0.0;
            this.aktivF = Neuron.AktivierungsFunktion.sigmoide;
        }
        public Neuron(string name, Neuron.AktivierungsFunktion aktivierungsFunktion)
        {
            this.Name = name;
            this.aktivF = aktivierungsFunktion;
            this.Input = 0.0;
            this.Aktivierung = 0.0;
            this.Output = 0.0;
        }
        /// <summary>
        /// Sigmoid is 1/(1+e^-Input), so an Input of 0 gives 0.5 and an Input of 2 gives about
        /// 0.881.
        /// </summary>
        public void Aktivierungsfunktion()
        {
            switch (aktivF)
            {
                case Neuron.AktivierungsFunktion.sigmoide:
                    this.Aktivierung = 1.0 / (1.0 + System.Math.Exp(-1.0 * this.Input));
                    break;
                case Neuron.AktivierungsFunktion.lineare:
                    this.Aktivierung = this.Input;
                    break;
                default:
                    this.Aktivierung = 1.0 / (1.0 + System.Math.Exp(-1.0 * this.Input));
                    break;
            }
        }

        public void Outputfunktion()
        {
            this.Output = this.Aktivierung;
        }

        /// <summary>
        /// The call order matters because Outputfunktion copies whatever Aktivierung currently
        /// holds.
        /// </summary>
        public double Berechne(double input)
        {
            this.Input = input;
            this.Aktivierungsfunktion();
            this.Outputfunktion();
            return this.Output;
        }
    }
}
