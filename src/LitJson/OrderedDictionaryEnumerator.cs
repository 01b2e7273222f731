/*
 * Adapts a generic string-to-JsonData pair enumerator to the non-generic IDictionaryEnumerator, so
 * callers using the non-generic dictionary interface receive DictionaryEntry items. Every member
 * forwards to the wrapped enumerator and keeps no state of its own.
 */
using System.Collections;
using System.Collections.Generic;

namespace LitJson {
	class OrderedDictionaryEnumerator : IDictionaryEnumerator {
		IEnumerator<KeyValuePair<string, JsonData>>
		list_enumerator;
		
		public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<string, JsonData>> enumerator) {
			list_enumerator = enumerator;
		}


		// Iterator

		public object Current {
			get { return Entry; }
		}

		public DictionaryEntry Entry {
			get {
				// Built anew on each read, so it is valid only after MoveNext has returned true.
				KeyValuePair<string, JsonData> curr = list_enumerator.Current;

				return new DictionaryEntry (curr.Key, curr.Value);
			}
		}

		public object Key {
			get { return list_enumerator.Current.Key; }
		}

		public object Value {
			get { return list_enumerator.Current.Value; }
		}

		public bool MoveNext () {
			return list_enumerator.MoveNext ();
		}

		public void Reset () {
			list_enumerator.Reset ();
		}
	}
}
