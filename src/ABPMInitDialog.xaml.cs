using LiveCapture.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Windows.Input;
using static LiveCapture.Helpers.BenewareABPMHelper;

namespace LiveCapture
{
    public partial class ABPMInitDialog : Window
    {
        private static readonly Regex _regex = new Regex("[^0-9]+"); // Regex che individua i caratteri non numerici

        public Visibility CommonIntervalVisibility { get; set; } // Visibilità grafica dell'intervallo comune
        public Visibility DayIntervalVisibility { get; set; } // Visibilità grafica degli intervalli diurni
        public Visibility NightIntervalVisibility { get; set; } // Visibilità grafica degli intervalli notturni
        private InitInfo InitInfo { get; set; } // Oggetto contenente le informazioni di inizializzazione della misurazione, come l'orario di inizio e fine, gli intervalli di misurazione, ecc.

        // Funzione per impostare il grafico delle informazioni di inizializzazione in base alla modalità di funzionamento selezionata
        private void setMode(string mode)
        {
            // Se la modalità di funzionamento è FIXED...
            if (mode == InitMode.FIXED) // Modalità (MONITOR) FIXED: misurazioni a intervallo fisso!
            {
                // Imposta la struttura di inizializzazione sulla modalità selezionata
                InitInfo.Mode = InitMode.FIXED;

                // Imposta la grafica dell'intervallo comune come VISIBLE
                CommonIntervalVisibility = Visibility.Visible;

                // Nasconde la grafica degli intervalli diurni e notturni
                DayIntervalVisibility = Visibility.Hidden;
                NightIntervalVisibility = Visibility.Hidden;
            }
            // Se invece la modalità selezionata è SLEEP
            else if (mode == InitMode.SLEEP) // Modalità (MONITOR) SLEEP: info del paziente: "durante il ciclo quanto sono in movimento?"
            {
                // Imposta la struttura di inizializzazione sulla modalità selezionata
                InitInfo.Mode = InitMode.SLEEP;

                // Imposta la grafica dell'intervallo comune come INVISIBLE
                CommonIntervalVisibility = Visibility.Hidden;

                // Imposta la grafica degli intervalli diurni e notturni come VISIBLE
                DayIntervalVisibility = Visibility.Visible;
                NightIntervalVisibility = Visibility.Visible;
            }
            // Nel caso in cui nessuna delle due opzioni sopra sia la modalità corretta, imposta (in via predefinita) la modalità AUTO come selezionata
            else // AUTO
            {
                // Imposta la struttura di inizializzazione sulla modalità selezionata
                InitInfo.Mode = InitMode.AUTO;

                // Imposta la grafica dell'intervallo comune come INVISIBLE
                CommonIntervalVisibility = Visibility.Hidden;

                // Imposta la grafica degli intervalli diurni e notturni come VISIBLE
                DayIntervalVisibility = Visibility.Visible;
                NightIntervalVisibility = Visibility.Visible;
            }

            // Imposta la guida per l'utente corrispondente alla modalità selezionata (per ulteriori informazioni guarda in Helpers/BenewareABPMHelper.cs)
            GuideTextBlock.Text = InitMode.getGuide(InitInfo.Mode);

            // Imposta la grafica in base alla modalità selezionata
            CommonIntervalGroup.Visibility = CommonIntervalVisibility;
            DayIntervalGroup.Visibility = DayIntervalVisibility;
            NightIntervalGroup.Visibility = NightIntervalVisibility;
        }


        // Costruttore della finestra di inizializzazione della misurazione
        public ABPMInitDialog(InitInfo initInfo)
        {
            InitInfo = initInfo; // Inizializzazione della struttura contenente le informazioni di misurazione
            InitializeComponent(); // Inizializza i componenti grafici della finestra di inizializzazione
            WindowStartupLocation = WindowStartupLocation.CenterScreen; // Imposta la posizione della finestra di inizializzazione al centro dello schermo

            // Avvia l'evento che imposta la modalità AUTO di funzionamento al caricamento della pagina
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                setMode(InitMode.AUTO); // Imposta la modalità AUTO
            }));
        }


        // Funzione per gestire la pressione di uno dei bottoni utilizzati per selezionare la modalità di funzionamento, elencati quindi nella finestra 
        private void Mode_Checked(object sender, RoutedEventArgs e)
        {
            // Se la finestra non risulta caricata, non fa nulla
            if (!IsLoaded)
                return;

            // Altrimenti, imposta la modalità di funzionamento in base al bottone premuto
            setMode((sender as RadioButton).Content as string);
        }


        // Funzione che gestisce la pressione di uno dei bottoni della finestra per la selezione dell'intervallo di misurazione diurno
        private void DayInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ottiene l'oggetto selezionato
            var selectedItem = (sender as ComboBox).SelectedItem as ComboBoxItem;

            // Analizza il ContentString dell'oggetto selezionato per ottenere il valore dell'intervallo diurno e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.DayInterval = Int32.Parse(selectedItem.Content as string);
        }


        // Funzione che gestisce la pressione di uno dei bottoni della finestra per la selezione dell'intervallo di misurazione notturno
        private void NightInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ottiene l'oggetto selezionato
            var selectedItem = (sender as ComboBox).SelectedItem as ComboBoxItem;

            // Analizza il ContentString dell'oggetto selezionato per ottenere il valore dell'intervallo notturno e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.NightInterval = Int32.Parse(selectedItem.Content as string);
        }


        // Funzione che gestisce la pressione di uno dei bottoni della finestra per la selezione dell'intervallo comune di misurazione (fisso per tutta la giornata)
        private void CommonInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ottiene l'oggetto selezionato
            var selectedItem = (sender as ComboBox).SelectedItem as ComboBoxItem;

            // Analizza il ContentString dell'oggetto selezionato per ottenere il valore dell'intervallo comune e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.CommonInterval = Int32.Parse(selectedItem.Content as string);
        }


        // Funzione che gestisce il cambiamento di dati nei launcher per l'inserimento dell'ora di inizio giornata
        private void DayStartHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inputText = (sender as TextBox).Text; // Ottiene il testo immesso nel launcher

            // Controlla se il testo immesso nel launcher sia nullo e nel caso imposta il valore di default "00"
            if ((inputText == null) || (inputText == ""))
                inputText = "00";

            // Ottiene il valore misurato convertendo la string in unsigned short (0 se non è un numero) e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.DayStartHour = UInt16.TryParse(inputText, out var value) ? value : (ushort)0;

            // Imposta il contenuto del launcher che permette l'inserimento dell'ora di fine della notte in relazione a quello inserito per il giorno
            if (NightEndHour_TextBox != null)
                NightEndHour_TextBox.Text = inputText;
        }


        // Funzione che gestisce il cambiamento di dati nei launcher per l'inserimento dei minuti di inizio giornata
        private void DayStartMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inputText = (sender as TextBox).Text; // Ottiene il testo immesso nel launcher

            // Controlla se il testo immesso nel launcher sia nullo e nel caso imposta il valore di default "00"
            if ((inputText == null) || (inputText == ""))
                inputText = "00";

            // Ottiene il valore misurato convertendo la string in unsigned short (0 se non è un numero) e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.DayStartMinute = UInt16.TryParse(inputText, out var value) ? value : (ushort)0;

            // Imposta il contenuto del launcher che permette l'inserimento dei minuti di fine della notte in relazione a quello inserito per il giorno
            if (NightEndMinute_TextBox != null)
                NightEndMinute_TextBox.Text = inputText;
        }


        // Funzione che gestisce il cambiamento di dati nei launcher per l'inserimento dell'ora di fine giornata
        private void DayEndHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inputText = (sender as TextBox).Text; // Ottiene il testo immesso nel launcher

            // Controlla se il testo immesso nel launcher sia nullo e nel caso imposta il valore di default "00"
            if ((inputText == null) || (inputText == ""))
                inputText = "00";

            // Ottiene il valore misurato convertendo la string in unsigned short (0 se non è un numero) e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.DayEndHour = UInt16.TryParse(inputText, out var value) ? value : (ushort)0;

            // Imposta il contenuto del launcher che permette l'inserimento dell'ora di inizio della notte in relazione a quello inserito per il giorno
            if (NightStartHour_TextBox != null)
                NightStartHour_TextBox.Text = inputText;
        }


        // Funzione che gestisce il cambiamento di dati nei launcher per l'inserimento dei minuti di fine giornata
        private void DayEndMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            string inputText = (sender as TextBox).Text; // Ottiene il testo immesso nel launcher

            // Controlla se il testo immesso nel launcher sia nullo e nel caso imposta il valore di default "00"
            if ((inputText == null) || (inputText == ""))
                inputText = "00";

            // Ottiene il valore misurato convertendo la string in unsigned short (0 se non è un numero) e lo imposta nell'oggetto struttura contenente le info per l'inizializzazione della misurazione
            InitInfo.DayEndMinute = UInt16.TryParse(inputText, out var value) ? value : (ushort)0;

            // Imposta il contenuto del launcher che permette l'inserimento dei minuti di inizio della notte in relazione a quello inserito per il giorno
            if (NightStartMinute_TextBox != null)
                NightStartMinute_TextBox.Text = inputText;
        }


        // Funzione che gestisce la perdita di focus del textbox per le ore
        private void Hour_LostFocus(object sender, System.EventArgs e)
        {
            // Ottiene il testo immesso nel launcher
            string inputText = (sender as TextBox).Text;

            // Controlla se il testo immesso è vuoto e gli imposta il valore predefinito a "00"
            if (inputText.Length == 0)
                inputText = "00";

            // Controlla se il testo immesso ha meno di 2 cifre e aggiunge lo "0" per le ore a una cifra, così da mantenere la formattazione HH (es. 05 e non 5)
            if (inputText.Length < 2)
                inputText = "0" + inputText;

            // Controlla se il testo immesso ha valore superiore a 23 e gli imposta il max possibile di 23 ore
            // (un testo non numerico diventa "00", un numero troppo grande il massimo)
            if (!UInt16.TryParse(inputText, out var value) || value > 23)
                inputText = IsNumeric(inputText) ? "23" : "00";

            // Imposta nel textbox il valore inserito
            (sender as TextBox).Text = inputText;
        }


        // Funzione che gestisce la perdita di focus del textbox per i minuti
        private void Minute_LostFocus(object sender, System.EventArgs e)
        {
            // Ottiene il testo immesso nel launcher
            string inputText = (sender as TextBox).Text;

            // Controlla se il testo immesso è vuoto e gli imposta il valore predefinito a "00"
            if (inputText.Length == 0)
                inputText = "00";

            // Controlla se il testo immesso ha meno di 2 cifre e aggiunge lo "0" per i minuti a una cifra, così da mantenere la formattazione MM (es. 05 e non 5)
            if (inputText.Length < 2)
                inputText = "0" + inputText;

            // Controlla se il testo immesso ha valore superiore a 59 e gli imposta il max possibile di 59 minuti
            // (un testo non numerico diventa "00", un numero troppo grande il massimo)
            if (!UInt16.TryParse(inputText, out var value) || value > 59)
                inputText = IsNumeric(inputText) ? "59" : "00";

            // Imposta nel textbox il valore inserito
            (sender as TextBox).Text = inputText;       
        }


        // Funzione che gestisce l'inserimento di input nei launcher: controlla se il carattere immesso sia un numero o meno, nel caso sia diverso da un numero lo filtra impedendone l'inserimento
        private void NumberTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumeric(e.Text))
                e.Handled = true;
        }


        // Funzione che controlla sia il carattere immesso sia un numero
        private static bool IsNumeric(string text)
        {
            return !_regex.IsMatch(text);
        }


        // Funzione che gestisce il cambiamento di stato dei checkbox: attiva o disattiva la modalità "NO RESULTS MODE"
        private void NoResults_CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            InitInfo.NoResultsMode = (sender as CheckBox).IsChecked.Value;
        }


        // Funzione che gestisce il cambiamento di stato dei checkbox: attiva o disattiva la modalità "SILENCE MODE"
        private void SilentMode_CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            InitInfo.SilenceMode = (sender as CheckBox).IsChecked.Value;
        }


        // Funzione che gestisce la pressione del bottone per iniziare l'inizializzazione della misurazione
        private void StartInitialization_Button_Click(object sender, RoutedEventArgs e)
        {
            // Imposta il risultato della finestra come "TRUE" e chiude la finestra di inizializzazione della misurazione
            DialogResult = true;
            Close();
        }


        // Funzione che gestisce la pressione del bottone per cancelle l'inizializzazione della misurazione
        private void CancelInitialization_Button_Click(object sender, RoutedEventArgs e)
        {
            // Chiude la finestra di inizializzazione della misurazione
            Close();
        }
    }
}
