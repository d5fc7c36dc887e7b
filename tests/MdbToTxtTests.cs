using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class MdbToTxtTests
{
    static readonly string SampleDb = Path.Combine(AppContext.BaseDirectory, "data", "gpv1_sample.mdb");

    // Runs the program laid out as the launcher runs it, with input.txt beside it written with
    // WriteLine.
    static string RunExtractor(string databasePath)
    {
        string dir = LauncherRun.InstallExtractor(Directory.CreateTempSubdirectory("mdbtotxt").FullName);
        using (StreamWriter input = new StreamWriter(Path.Combine(dir, "input.txt"), false, Encoding.GetEncoding(1252)))
            input.WriteLine(databasePath);
        using (Process process = Process.Start(new ProcessStartInfo(Path.Combine(dir, "MdbToTxt.exe")) { RedirectStandardOutput = true }))
        {
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
        Assert.False(File.Exists(Path.Combine(dir, "input.txt")));
        return dir;
    }

    static string[] Lines(string dir, string name)
    {
        return File.ReadAllText(Path.Combine(dir, name), Encoding.GetEncoding(1252)).Split('\n').Where(l => l.Trim().Length > 0).ToArray();
    }

    [Fact]
    public void ExportsTheFourTablesOfAnAccessFile()
    {
        string dir = RunExtractor(SampleDb);

        Assert.Equal(new[] { "Patient.txt", "Pathologie.txt", "Doctor.txt", "Specialite.txt" }.Select(f => Path.Combine(dir, f)),
            Lines(dir, "output.txt").Select(l => l.TrimEnd('\r')));

        string[] patients = Lines(dir, "Patient.txt");
        Assert.Equal(4, patients.Length);
        Assert.Equal("PatientID;Nom;Prenom;Sexe;DateNaissance;Adresse;CodePostal;Ville;Telephone;Email;NumSecuSociale;MedecinPrescripteur;Pathologie;DatePrescription;Remarque;Actif", patients[0]);
        Assert.Equal("2;Lefèvre;François;Homme;1962-11-30;8 place du Marché;;Villeurbanne;06 11 22 33 44;f.lefevre@example.fr;162116938765432;2;Névrite vestibulaire;2023-03-02;Suivi après hospitalisation, vertiges à l'effort;Oui", patients[2]);
        Assert.Equal("3;Garçon;Noël;;1990-07-08;3 chemin des Écoliers;38000;Grenoble;;;190073818524697;1;Maladie de Ménière;2022-09-20;;Non", patients[3]);

        Assert.Equal(new[] { "PathologieID;Pathologie", "1;Vertige positionnel", "2;Névrite vestibulaire", "3;Maladie de Ménière" }, Lines(dir, "Pathologie.txt"));
        Assert.Equal(new[] { "MedecinID;Nom;Prenom;Specialite;Adresse;CodePostal;Ville;Telephone;Mail;Adeli",
            "1;Bérard;Stéphane;ORL;45 avenue Jean Jaurès;69007;Lyon;04 72 00 11 22;s.berard@example.fr;691234567",
            "2;Moreau;Cécile;Kinésithérapeute;17 boulevard de la Croix-Rousse;69004;Lyon;04 78 99 88 77;cecile.moreau@example.fr;691765432" }, Lines(dir, "Doctor.txt"));
        Assert.Equal(new[] { "N°;MedicSpec", "1;ORL", "2;Kinésithérapeute" }, Lines(dir, "Specialite.txt"));
    }

    [Fact]
    public void AMissingDatabaseGivesNoOutput()
    {
        string dir = RunExtractor(Path.Combine(Path.GetTempPath(), "no-such-file.mdb"));

        Assert.False(File.Exists(Path.Combine(dir, "output.txt")));
        Assert.False(File.Exists(Path.Combine(dir, "Patient.txt")));
    }
}
